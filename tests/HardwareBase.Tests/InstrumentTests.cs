using System.IO;
using CommonTypesParms;
using FileManager;
using HardwareBase;
using JH.CommBase;
using Xunit;

namespace HardwareBase.Tests
{
    // Firmware commands of an instrument, run on the command thread
    public class InstrumentTests
    {
        // Log file of one test
        private readonly string logFile = Path.GetTempFileName();

        // A command that no firmware answers ends in Error, and is logged
        [Fact]
        public void CommandWithNoAnswerEndsInError()
        {
            fileManager files = new fileManager(logFile);
            comPort com = new comPort("/dev/no-such-port", 9600, files);
            hardwareState? end = null;
            Instrument.FirmwareThreadCommunication ftc =
                new Instrument.FirmwareThreadCommunication("MOVE 10", "?", "READY", com, 5000);
            ftc.commandEndMethod = state => end = state;

            ftc.FirmwareCommandThread();

            Assert.Equal(hardwareState.Error, end);
            Assert.Contains("FW_COMM_0048", File.ReadAllText(logFile));
        }
    }
}
