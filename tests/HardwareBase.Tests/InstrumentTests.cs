using System;
using System.IO;
using System.Threading;
using CommonTypesParms;
using FileManager;
using HardwareBase;
using JH.CommBase;
using Xunit;

namespace HardwareBase.Tests
{
    // Firmware commands of an instrument, run on the command thread against
    // the firmware stand-in on FIRMWARE_PORT (stubs/with-firmware)
    public class InstrumentTests
    {
        // Log file of one test
        private readonly string logFile = Path.GetTempFileName();

        // End state handed to commandEndMethod, and its signal
        private hardwareState? endState = null;
        /// <summary>
        /// xUnit makes a new instance per test, so endState and this event start unset.
        /// </summary>
        private readonly ManualResetEvent ended = new ManualResetEvent(false);

        // An instrument on the firmware stand-in whose end of command is recorded
        private Instrument NewInstrument()
        {
            Instrument instrument = new Instrument();
            instrument.files = new fileManager(logFile);
            instrument.firmwareComm = new comPort(Environment.GetEnvironmentVariable("FIRMWARE_PORT"), 9600, instrument.files);
            instrument.commandEndMethod = state => { endState = state; ended.Set(); };
            return instrument;
        }

        // A command that no firmware answers ends in Error, and is logged
        [Fact]
        public void CommandWithNoAnswerEndsInError()
        {
            // A missing port fails to open; SendCommand logs that and returns no answer.
            comPort com = new comPort("/dev/no-such-port", 9600, new fileManager(logFile));
            Instrument.FirmwareThreadCommunication ftc =
                new Instrument.FirmwareThreadCommunication("MOVE 10", "?", "READY", com, 5000);
            ftc.commandEndMethod = state => endState = state;

            // Runs on the test thread, so endState is set by the time this returns.
            ftc.FirmwareCommandThread();

            Assert.Equal(hardwareState.Error, endState);
            Assert.Contains("FW_COMM_0048", File.ReadAllText(logFile));
        }

        // An action, then status queries until the expected answer, ends Idle,
        // even when another instrument's command fails meanwhile
        [Fact]
        public void CommandEndsIdleOnExpectedAnswer()
        {
            Instrument instrument = NewInstrument();
            Instrument unplugged = new Instrument();
            // Shares the log; no commandEndMethod is set on it, so only the first instrument can
            // set endState.
            unplugged.firmwareComm = new comPort("/dev/no-such-port", 9600, instrument.files);

            Assert.True(instrument.SendCommandToFirmware("MOVE 10", "?", "READY MOVE 10", 5000));
            // Lets the first command start before the second one fails.
            Thread.Sleep(500);
            unplugged.SendCommandToFirmware("MOVE 10", "?", "READY MOVE 10", 5000);

            // Bounded wait, so a lost end fails the test instead of hanging it.
            Assert.True(ended.WaitOne(10000));
            Assert.Equal(hardwareState.Idle, endState);
        }

        // An expected answer that never comes ends in Error on time-out, and is logged
        [Fact]
        public void CommandTimesOutInError()
        {
            Instrument instrument = NewInstrument();

            // DONE never comes, so the 1500 limit ends the command.
            instrument.SendCommandToFirmware("MOVE 10", "?", "DONE", 1500);

            Assert.True(ended.WaitOne(10000));
            Assert.Equal(hardwareState.Error, endState);
            Assert.Contains("FW_COMM_0049", File.ReadAllText(logFile));
        }

        // A thread end condition that holds ends the command Idle, whatever the answer;
        // one that throws ends it in Error
        [Theory]
        [InlineData(false, hardwareState.Idle)]
        [InlineData(true, hardwareState.Error)]
        public void ThreadEndConditionEndsCommand(bool throws, hardwareState expectedState)
        {
            Instrument instrument = NewInstrument();
            Instrument.FirmwareThreadCommunication ftc =
                new Instrument.FirmwareThreadCommunication("MOVE 10", "?", "DONE", instrument.firmwareComm, 5000);
            ftc.commandEndMethod = instrument.commandEndMethod;
            // Ignores the expected answer; throws for the Error case.
            ftc.threadEndCondition = expected => throws ? throw new FormatException() : true;

            ftc.FirmwareCommandThread();

            Assert.Equal(expectedState, endState);
        }

        // Killing a polling command ends its thread without calling commandEndMethod,
        // even after another instrument has sent a command
        [Fact]
        public void KillCommandThreadEndsPollingCommand()
        {
            Instrument instrument = NewInstrument();
            Instrument unplugged = new Instrument();
            unplugged.firmwareComm = new comPort("/dev/no-such-port", 9600, instrument.files);
            // Long limit, so the command is still polling when killed.
            instrument.SendCommandToFirmware("MOVE 10", "?", "DONE", 60000);
            // Read before the second send, so this command's own thread is the one joined.
            Thread thread = instrument.commandThread;
            unplugged.SendCommandToFirmware("MOVE 10", "?", "DONE", 60000);
            Thread.Sleep(1500);

            instrument.KillCommandThread();

            Assert.True(thread.Join(5000));
            // Null: commandEndMethod was never called.
            Assert.Null(endState);
            Assert.Contains("FW_COMM_9005", File.ReadAllText(logFile));
        }
    }
}
