using System;
using System.IO.Ports;
using FileManager;

namespace JH.CommBase
{
    // Physical communication channel to the instrument's firmware
    public class comPort
    {
        // Modes of communication
        public enum enmCOMMode
        {
            connected
        }

        // Log of the communication errors
        public fileManager log = null;

        // Serial line to the firmware
        private SerialPort port;

        // Constructor for class
        public comPort(string portName, int baudRate, fileManager logFile)
        {
            port = new SerialPort(portName, baudRate);
            // Ends both the Enter sent after a command and the answer that ReadLine waits for.
            port.NewLine = "\r";
            // A line not complete within one second throws, is logged, and leaves response empty.
            port.ReadTimeout = 1000;
            log = logFile;
        }

        // Send a command, followed by Enter when asked, and read...
        // ...the firmware's one line answer into response ("" if none)
        public bool SendCommand(string command, enmCOMMode mode, bool enter, ref string response)
        {
            response = "";
            try
            {
                if (!port.IsOpen) port.Open();
                // Drops stale bytes so the line read is this command's answer.
                port.DiscardInBuffer();
                port.Write(enter ? command + port.NewLine : command);
                response = port.ReadLine().Trim();
            }
            catch (Exception exc)
            {
                log.WriteToLog(exc.Message);
            }
            return response != "";
        }
    }
}
