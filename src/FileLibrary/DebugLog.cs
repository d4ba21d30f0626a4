/*
 * Provides a static debug log. WriteLogLine queues a line and, on first use, creates the log
 * folder if it is missing and starts a background writer thread. The writer drains the queue into
 * a text file named with the date taken when the log was opened, appending up to five time-stamped
 * lines per pass. KillThread stops the writer, which then appends a closing line with the count of
 * messages still queued.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary
{
    public static class DebugLog
    {
        private static StreamWriter swDebugLog;
        private static Thread DebugMessageWriterThread;

        /// <summary>
        /// Set by KillThread. The writer checks it once per pass and, once it is set, leaves the
        /// loop and writes the closing line.
        /// </summary>
        public static bool close = false;
        private static string sFileName = "";
        private static bool isOpen = false;
        private static Queue<string> DebugMessages = new Queue<string>();

        public static void WriteLogLine()
        {
            WriteLogLine("");
        }

        public static void WriteLogLine(string sLogLine)
        {
            // The first call opens the log. When the writer finishes, isOpen is false again, so a
            // later call starts a new writer.
            if (!isOpen)
            {
                OpenDebugLog();
            }
            lock (DebugMessages)
            {
                DebugMessages.Enqueue(sLogLine);
            }
        }

        /// <summary>
        /// Gives the writer 10 ms to see the flag and write its closing line before aborting it.
        /// </summary>
        public static void KillThread()
        {
            close = true;
            Thread.Sleep(10);
            if (DebugMessageWriterThread != null && DebugMessageWriterThread.IsAlive)
            {
                DebugMessageWriterThread.Abort();
            }
        }

        private static void OpenDebugLog()
        {
            lock (typeof(DebugLog))
            {
                if (isOpen)
                    return;
                // The date is taken once here, so a log that stays open past midnight keeps
                // writing to the first day's file.
                sFileName = string.Format("{0:yyyy-MM-dd} EZC Debug Log.txt", DateTime.Now);
                bool logFolderExists = Directory.Exists(FileAPI.logFile);
                if (!logFolderExists)
                {
                    DirectoryInfo appDataFolder = new DirectoryInfo(FileAPI.applicationDataFolder);
                    appDataFolder.CreateSubdirectory("Log Files");
                }
                DebugMessageWriterThread = new Thread(new ThreadStart(DebugMessageWriter));
                DebugMessageWriterThread.Name = "DebugMessageWriter";
                DebugMessageWriterThread.IsBackground = true;
                DebugMessageWriterThread.Start();
                isOpen = true;
                Thread.Sleep(10);
            }
        }

        private static void DebugMessageWriter()
        {
            string message = "";
            while (!close)
            {
                if (DebugMessages.Count > 0)
                {
                    message = null;
                    try
                    {
                        // The file is reopened in append mode for each batch and closed after at
                        // most five lines, so it is not held open between passes.
                        swDebugLog = new StreamWriter(FileAPI.logFile + "\\" + sFileName, true);
                        for (int i = 0; i < 5; i++)
                        {
                            lock (DebugMessages)
                            {
                                if (DebugMessages.Count <= 0)
                                    break;

                                message = DebugMessages.Dequeue();
                            }
                            // Each line starts with the current culture's long time pattern
                            // followed by the milliseconds, then the message.
                            swDebugLog.WriteLine(string.Format("[{0:T}:{1}] {2}", DateTime.Now, DateTime.Now.Millisecond, message));
                        }
                        swDebugLog.Close();
                    }
                    catch (Exception)
                    {
                        // If the file is read-only, the attribute is cleared and the line held in
                        // message, if one was taken in this pass, is written again.
                        if (FileAPI.FileIsReadOnly(FileAPI.logFile + "\\" + sFileName))
                        {
                            FileInfo logFileInfo = new FileInfo(FileAPI.logFile + "\\" + sFileName);
                            logFileInfo.Attributes = logFileInfo.Attributes & ~FileAttributes.ReadOnly;
                            swDebugLog = new StreamWriter(FileAPI.logFile + "\\" + sFileName, true);
                            if (message != null)
                                swDebugLog.WriteLine(string.Format("[{0:T}:{1}] {2}", DateTime.Now, DateTime.Now.Millisecond, message));
                            swDebugLog.Close();
                        }
                    }
                }
                Thread.Sleep(10);
            }

            // Messages still queued at this point are counted in this line but not written.
            message = "****** Closing log file, queue size = " + DebugMessages.Count;
            try
            {
                swDebugLog = new StreamWriter(FileAPI.logFile + "\\" + sFileName, true);
                swDebugLog.WriteLine(string.Format("[{0:T}:{1}] {2}", DateTime.Now, DateTime.Now.Millisecond, message));
                swDebugLog.Close();
            }
            catch (Exception)
            {
                if (FileAPI.FileIsReadOnly(FileAPI.logFile + "\\" + sFileName))
                {
                    FileInfo logFileInfo = new FileInfo(FileAPI.logFile + "\\" + sFileName);
                    logFileInfo.Attributes = logFileInfo.Attributes & ~FileAttributes.ReadOnly;
                    swDebugLog = new StreamWriter(FileAPI.logFile + "\\" + sFileName, true);
                    swDebugLog.WriteLine(string.Format("[{0:T}:{1}] {2}", DateTime.Now, DateTime.Now.Millisecond, message));
                    swDebugLog.Close();
                }
            }
            isOpen = false;
        }
    }
}
