#!/bin/sh
# Stand-in for the serial port list: Mono emulates the registry with files, and the program lists
# ports from HKLM\HARDWARE\DEVICEMAP\SERIALCOMM. This writes that key with one value
# (\Device\Serial0 = COM1, or the port given as $1) into Mono's machine store:
# $MONO_REGISTRY_PATH/LocalMachine/... when set, else /etc/mono/registry/LocalMachine/...
# (needs root there). Safe to run again: the key is rewritten with the same single value.
set -e
port="${1:-COM1}"
key="${MONO_REGISTRY_PATH:-/etc/mono/registry}/LocalMachine/hardware/devicemap/serialcomm"
mkdir -p "$key"
printf '<values>\n<value name="\\Device\\Serial0" type="string">%s</value>\n</values>\n' "$port" > "$key/values.xml"
echo "serial port $port listed in $key/values.xml"
