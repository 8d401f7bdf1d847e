using System;
using System.Linq;
using System.Threading;
using CommonTypesParms;
using FileManager;
using JH.CommBase;

namespace HardwareBase
{
    public partial class Instrument
    {
        public Thread commandThread = null;
        #region Thread controlling firmware communication
        // Thread class
        // Objects containing variables enabling firmware communication...
        // ...as a background process(thread)
        public class FirmwareThreadCommunication
        {
            // Member variables
            // Both Command strings, name of hardware, com port of hardware
            public string commandString1 = "", commandString2 = "";
            public string expectedString = "";
            public comPort comm = null;
            private comPort.enmCOMMode ftcmode = comPort.enmCOMMode.connected;
            // Flags of this command: it timed out, or a command got no answer
            public bool timeoutFlag = false, commandSendError = false;

            #region Event callback methods
            // Delegate method for telling class user of end of command
            public instrumentDelegate commandEndMethod = null;
            // Delegate method for checking other conditions of thread ending
            public conditionDelegate threadEndCondition = null;

            // Time to wait between commands
            public int timerPeriod = 1000, waitBetweenCommandsPeriod = 1000;
            #endregion Event callback methods

            // Constructor for class
            public FirmwareThreadCommunication(string c1, string c2,
                                               string exp,
                                               comPort com,
                                               int timep)
            {
                commandString1 = c1;
                commandString2 = c2;
                expectedString = exp;
                comm = com;
                // The static mode is captured once here and used for every send of this command,
                // so later changes to Instrument.mode don't reach it.
                ftcmode = Instrument.mode;
                // Zero keeps the 1000 ms default.
                if (timep != 0) timerPeriod = timep;
            }

            // Delegate method called when timeout occurs
            public void TimerMethod(Object state)
            {
                AutoResetEvent autoEvent = (AutoResetEvent)state;
                // signal the waiting thread
                autoEvent.Set();
                // Runs on a thread-pool thread. The loop sees the flag only at its next check, so
                // a command can run past timerPeriod by up to one send plus one
                // waitBetweenCommandsPeriod.
                timeoutFlag = true;
            }

            // Method signals the end of command and thread,...
            // ...and sends in the error value in the argument
            public void invokeThreadDelegate()
            {
                // Reports once per command: the delegate is cleared after the call, so a second
                // call from another exit path finds null and does nothing.
                if (commandEndMethod != null)
                {
                    lock (commandEndMethod)
                    {
                        // Either flag gives Error. Otherwise Idle, including when commandString2
                        // is empty and the loop never ran.
                        if (timeoutFlag || commandSendError)
                        {
                            commandEndMethod(hardwareState.Error);
                        }
                        else
                        {
                            commandEndMethod(hardwareState.Idle);
                        }
                        commandEndMethod = null;
                    }
                }
            }

            // Thread to send firmware command in a single or doublet...
            // ...followed by response checking and return
            public void FirmwareCommandThread()
            {
                // The timer repeats every timerPeriod after the first tick and can set timeoutFlag
                // again. The flag is cleared only at the start of a run.
                AutoResetEvent autoEvent = new AutoResetEvent(false);
                timeoutFlag = false;
                commandSendError = false;

                // create timer to break out if firmware does not acknowledge
                Timer timeoutTimer = new Timer(TimerMethod,
                           autoEvent,
                           timerPeriod,   // time for operation to complete
                           timerPeriod);

                string scomm = "";

                // Nothing is sent, even if commandString2 is set. Neither flag is set, so the end
                // is reported as Idle.
                if (commandString1 == "") // nothing to send, no point proceeding
                {
                    invokeThreadDelegate();
                    timeoutTimer.Dispose();
                    return;
                }

                string s;
                string ss;
                // When both strings are equal, the first send is skipped and only the loop sends
                // the command, so it never goes out twice in a row at the start.
                try
                {
                    // One command is sent most of the time
                    // Sometimes (for re-syncing) 2 commands are sent
                    if (commandString1 != commandString2)
                    {
                        // First command, followed by "Enter" from user
                        comm.SendCommand(commandString1, ftcmode, true, ref scomm);
                        // An empty reply counts as a failed send. It is logged and reported as
                        // Error, and the second command is not sent.
                        if (scomm == "")
                        {
                            s = comm.log.GetMessage(msgID.FW_COMM_0048);
                            ss = String.Format(s,
                                               "string1",
                                               commandString1);
                            comm.log.WriteToLog(ss);
                            commandSendError = true;
                            invokeThreadDelegate();
                            timeoutTimer.Dispose();
                            return;
                        }
                    }

                    // Second command, supposedly Get status
                    while (!timeoutFlag && commandString2 != "")
                    {
                        // Second command, followed by "Enter"
                        
                        comm.SendCommand(commandString2, ftcmode, true, ref scomm);
                        // An empty reply ends polling at once with Error, even if the timeout has
                        // not elapsed.
                        if (scomm == "")
                        {
                            s = comm.log.GetMessage(msgID.FW_COMM_0048);
                            ss = String.Format(s,
                                               "string2",
                                               commandString2);
                            comm.log.WriteToLog(ss);
                            commandSendError = true;
                            invokeThreadDelegate();
                            timeoutTimer.Dispose();
                            return;
                        }

                        // Response to second command must now be checked
                        // ...for state info....
                        // ....3 possibilities: 1. Done, 2. Not Done, 3. other

                        if (threadEndCondition != null)
                        {
                            // With threadEndCondition set, the reply in scomm is not looked at.
                            // The condition gets only expectedString and alone decides when the
                            // command is done.
                            if (threadEndCondition(expectedString))
                            {
                                invokeThreadDelegate();
                                timeoutTimer.Dispose();
                                return;
                            }
                        }
                        else
                        {
                            // Ordinal prefix match, so a reply "OK 12" matches expected "OK". An
                            // empty expectedString matches every reply, so this path also ends the
                            // command after one poll.
                            if (scomm.StartsWith(expectedString, StringComparison.Ordinal))
                            {
                                invokeThreadDelegate();
                                timeoutTimer.Dispose();
                                return;
                            }
                        }

                        // nothing to expect, break out
                        if (expectedString == "")
                        {
                            // Reached only when threadEndCondition is set and returned false,
                            // because an empty expectedString already matched above.
                            invokeThreadDelegate();
                            timeoutTimer.Dispose();
                            return;
                        }
                        // Polling interval. With the defaults, a 1000 ms timeout and a 1000 ms
                        // wait allow about one re-poll.
                        Thread.Sleep(waitBetweenCommandsPeriod);
                    }

                    // The loop also ends without a timeout when commandString2 is empty. That path
                    // logs nothing and reports Idle.
                    if (timeoutFlag)
                    {
                        s = comm.log.GetMessage(msgID.FW_COMM_0049);
                        ss = String.Format(s,
                                           "FirmwareCommandThread()",
                                           commandString1);
                        comm.log.WriteToLog(ss);
                    }

                    timeoutTimer.Dispose();
                    invokeThreadDelegate();
                }
                catch (Exception exc)
                {
                    s = comm.log.GetMessage(msgID.SYS_ERROR_0005);
                    ss = String.Format(s,
                                       "FirmwareCommandThread()",
                                       commandString1);
                    comm.log.WriteToLog(ss);
                    comm.log.WriteToLog(exc.Message);
                    timeoutTimer.Dispose();
                    // End in Error, unless KillCommandThread aborted the command
                    if (!(exc is ThreadAbortException))
                    {
                        // Setting this makes invokeThreadDelegate report Error even though no send
                        // failed.
                        commandSendError = true;
                        invokeThreadDelegate();
                    }
                }

            }

        }
        #endregion Thread controlling firmware communication

        #region Firmware Thread Functionality for use by sub-classes
        // Flag on thread, it caused the timeout
        public static bool timeoutFlag = false;
        public static bool commandSendError = false;
        #endregion Firmware Thread Functionality for use by sub-classes

        /// <summary>
        /// Read by each FirmwareThreadCommunication constructor, so a change affects only commands
        /// created afterwards.
        /// </summary>
        public static comPort.enmCOMMode mode = comPort.enmCOMMode.connected;

        //Kill the running thread if any
        public void KillCommandThread()
        {
            if (commandThread != null)
            {
                firmwareComm.log.WriteToLog(msgID.FW_COMM_9005);
                lock (commandThread)
                {
                    // Only the Instrument's delegate is cleared. The running command holds its own
                    // copy, and its abort path does not call it.
                    commandEndMethod = null;
                    commandThread.Abort();
                    commandThread = null;
                } 
            }
            // Runs even when no thread exists, so the subclass can still halt the hardware.
            StopNow();
        }
    }
}
