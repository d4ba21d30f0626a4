/*
 * Collects error lines in a queue and writes them to a log file from one background thread. The
 * file is named by the date on which the log was opened. WriteLogLine starts that thread on first
 * use and returns at once. The writer polls every 10 ms and appends up to five queued lines per
 * opening of the file, each stamped with the time and milliseconds. Once close is set, the writer
 * appends a closing line giving the remaining queue size and clears isOpen.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;

namespace BelmeLia.GalmeLio.EZZONECONFIGURATOR.FileLibrary
{
    /// <summary>
    /// Description: Static error log that is open all the time and error messages are written to it
    /// </summary>
    public static class ErrorLog
    {
        #region Public Variables

        /// <summary>
        /// Setting this to true ends the writer loop. Nothing here ever resets it to false.
        /// </summary>
        public static bool close = false;

        #endregion

        #region Private Variables

        private static StreamWriter swServerLog;
        private static string sFileName = "";
        /// <summary>
        /// Set once the writer thread has started, and cleared only when that thread leaves its
        /// loop.
        /// </summary>
        private static bool isOpen = false;
        static Queue<string> ErrorMessages = new Queue<string>();
        static Thread ErrorMessageWriterThread;
        #endregion

        #region Public Functions
        /// <summary>
        /// Only queues the line. It reaches the file on the writer thread's next 10 ms pass.
        /// </summary>
        public static void WriteLogLine(string sLogLine)
        {
            if (isOpen == false)
            {
                OpenErrorLog();
            }

            lock (ErrorMessages)
            {
                ErrorMessages.Enqueue(sLogLine);
            }
        }

        /// <summary>
        /// Gives the writer 10 ms to see close and write its closing line, then aborts the writer
        /// if it is still alive.
        /// </summary>
        public static void KillThread()
        {
            close = true;
            Thread.Sleep(10);
            if (ErrorMessageWriterThread != null && ErrorMessageWriterThread.IsAlive)
            {
                ErrorMessageWriterThread.Abort();
            }

        }
        #endregion

        #region Private Functions

        private static void OpenErrorLog()
        {
            lock (typeof(ErrorLog))
            {
                if (isOpen)
                {
                    return;
                }

                // The date is fixed when the log opens, so all lines from one open log go to the
                // same file even after midnight.
                sFileName = String.Format("{0:yyyy-MM-dd} EZC Error Log.txt", DateTime.Now);

                bool isExists = Directory.Exists(FileAPI.logFile);

                // If FileAPI.logFile does not exist, a "Log Files" subfolder is created under the
                // application data folder.
                if (!isExists)
                {
                    DirectoryInfo di = new DirectoryInfo(FileAPI.applicationDataFolder);
                    di.CreateSubdirectory("Log Files");
                }

                ErrorMessageWriterThread = new Thread(new ThreadStart(ErrorMessageWriter));
                ErrorMessageWriterThread.Name = "ErrorMessageWriter";
                ErrorMessageWriterThread.IsBackground = true;
                ErrorMessageWriterThread.Start();

                isOpen = true;
                Thread.Sleep(10);
            }
        }

        private static void ErrorMessageWriter()
        {
            string sout = "";

            while (close == false)
            {
                if (ErrorMessages.Count > 0)
                {
                    sout = null;
                    try
                    {
                        // Write Event To Log File.
                        // append info
                        swServerLog = new StreamWriter(FileAPI.logFile + "\\" + sFileName, true);
                        // The file is opened and closed for at most five lines, so a long queue
                        // drains over several 10 ms passes.
                        for (int i = 0; i < 5; i++)
                        {
                            if (ErrorMessages.Count > 0)
                            {
                                lock (ErrorMessages)
                                {
                                    sout = ErrorMessages.Dequeue();
                                }
                                // Write Event To Log File.
                                swServerLog.WriteLine(String.Format("[{0:T}:{1}] {2}", DateTime.Now, DateTime.Now.Millisecond, sout));
                            }
                            else
                            {
                                break;
                            }
                        }

                        // Clean Up
                        swServerLog.Close();
                    }

                    catch (Exception)
                    {
                        // On a write failure, a read-only log file has that attribute cleared and
                        // the last line dequeued in this pass, if any, is appended once more. Lines
                        // not yet dequeued wait for the next pass.
                        if (FileAPI.FileIsReadOnly(FileAPI.logFile + "\\" + sFileName))
                        {
                            FileInfo fileInfo = new FileInfo(FileAPI.logFile + "\\" + sFileName);
                            fileInfo.Attributes &= ~FileAttributes.ReadOnly;

                            swServerLog = new StreamWriter(FileAPI.logFile + "\\" + sFileName, true);
                            if (sout != null)
                            {
                                swServerLog.WriteLine(String.Format("[{0:T}:{1}] {2}", DateTime.Now, DateTime.Now.Millisecond, sout));
                            }
                            swServerLog.Close();
                        }
                    }
                }

                Thread.Sleep(10);
            }


            // Only the number of unwritten lines is logged. The queued lines themselves are not
            // written.
            sout = "****** Closing log file, queue size = " + ErrorMessages.Count;

            try
            {
                // Write Event To Log File.
                // append info
                swServerLog = new StreamWriter(FileAPI.logFile + "\\" + sFileName, true);
                swServerLog.WriteLine(String.Format("[{0:T}:{1}] {2}", DateTime.Now, DateTime.Now.Millisecond, sout));

                // Clean Up
                swServerLog.Close();
            }

            catch (Exception)
            {
                if (FileAPI.FileIsReadOnly(FileAPI.logFile + "\\" + sFileName))
                {
                    FileInfo fileInfo = new FileInfo(FileAPI.logFile + "\\" + sFileName);
                    fileInfo.Attributes &= ~FileAttributes.ReadOnly;

                    swServerLog = new StreamWriter(FileAPI.logFile + "\\" + sFileName, true);
                    swServerLog.WriteLine(String.Format("[{0:T}:{1}] {2}", DateTime.Now, DateTime.Now.Millisecond, sout));

                    // Clean Up
                    swServerLog.Close();
                }
            }

            isOpen = false;
        }
        #endregion
    }
}
