/*
 * Sends one firmware command over the serial port named by the first argument, blocks until the
 * instrument's end callback reports a state, then prints that state and the log lines written
 * during the run.
 */
using System;
using System.IO;
using System.Threading;
using CommonTypesParms;
using FileManager;
using HardwareBase;
using JH.CommBase;

namespace FirmwareCommand
{
    // Runs one firmware command through an Instrument, then prints its end state and the log
    class Program
    {
        // Arguments: port name, first command, second command, expected answer
        static void Main(string[] args)
        {
            string logFile = Path.Combine(Environment.CurrentDirectory, "FirmwareCommand.log");
            // Log writes append, so deleting first keeps only this run's lines in the printed log.
            File.Delete(logFile);
            fileManager files = new fileManager(logFile);
            Instrument instrument = new Instrument();
            instrument.files = files;
            instrument.firmwareComm = new comPort(args[0], 9600, files);

            hardwareState endState = hardwareState.Error;
            ManualResetEvent ended = new ManualResetEvent(false);
            instrument.commandEndMethod = state => { endState = state; ended.Set(); };
            instrument.SendCommandToFirmware(args[1], args[2], args[3], 5000);
            // Waits with no time-out.
            ended.WaitOne();

            Console.WriteLine(endState);
            // The log exists only if something was written during the run.
            if (File.Exists(logFile))
            {
                foreach (string line in File.ReadAllLines(logFile))
                {
                    Console.WriteLine(line);
                }
            }
        }
    }
}
