using System;
using System.Collections.Generic;
using System.IO;

namespace FileManager
{
    // IDs of the messages that are written to the log
    public enum msgID
    {
        /// <summary>
        /// Each text begins with its ID, so a log can be searched by ID.
        /// </summary>
        FW_COMM_0048,
        FW_COMM_0049,
        FW_COMM_9005,
        SYS_ERROR_0005
    }

    // Manages the files of the application, its log among them
    public class fileManager
    {
        // Message texts: {0} is where it happened, {1} the command
        private static readonly Dictionary<msgID, string> messages = new Dictionary<msgID, string>
        {
            { msgID.FW_COMM_0048, "FW_COMM_0048: firmware gave no answer in {0} to command '{1}'" },
            { msgID.FW_COMM_0049, "FW_COMM_0049: timed out in {0} waiting for the expected answer to command '{1}'" },
            { msgID.FW_COMM_9005, "FW_COMM_9005: killing the running command thread" },
            { msgID.SYS_ERROR_0005, "SYS_ERROR_0005: exception in {0} while running command '{1}'" }
        };

        // Path of the log file
        private string logFilename;

        // Guards the log file against the command thread and its caller
        private readonly object logLock = new object();

        // Constructor for class, with the log file's path
        public fileManager(string logFile)
        {
            logFilename = logFile;
        }

        // Text of a message
        public string GetMessage(msgID id)
        {
            // The text keeps its {0} and {1} placeholders; an ID with no text throws
            // KeyNotFoundException.
            return messages[id];
        }

        // Append a line, date and time first, to the log file
        public void WriteToLog(string message)
        {
            // Per instance: only writers sharing this fileManager are kept from interleaving
            // lines.
            lock (logLock)
            {
                // Fields run largest first, so lines sort by time as text; a missing file is
                // created.
                File.AppendAllText(logFilename, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + message + Environment.NewLine);
            }
        }

        // Append a message's text to the log file
        public void WriteToLog(msgID id)
        {
            WriteToLog(GetMessage(id));
        }
    }
}
