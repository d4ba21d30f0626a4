#!/bin/sh
# Stand-in help launcher: maps the program's help request to xchm. Set MONO_HELP_VIEWER to this file.
# Mono's Help.ShowHelp starts it with one argument, "<file>.chm::/<topic>" (or just "<file>.chm");
# xchm wants "file:<file>.chm#xchm:/<topic>". wx_filesys_no_mimetypesmanager=1 makes xchm show
# .htm pages as HTML rather than as plain text.
arg=${1:?usage: help-viewer.sh FILE.chm[::/TOPIC]}
file=${arg%%::*}
case $file in /*) ;; *) file=$PWD/$file ;; esac
export wx_filesys_no_mimetypesmanager=1
case $arg in
  *::*) exec xchm "file:$file#xchm:/${arg#*::/}" ;;
  *)    exec xchm "$file" ;;
esac
