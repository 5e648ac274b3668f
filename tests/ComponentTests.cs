/*
 * Runs the device and stepper components through the stub's Solve against a fake serial board. The
 * tests check the outputs, the runtime messages and the exact lines the board receives.
 */
using System.Diagnostics;
using System.Drawing;
using System.IO;
using Grasshopper.Kernel.Types;
using Xunit;
using static Grasshopper.Kernel.GH_RuntimeMessageLevel;

namespace Arduino.Tests
{
    // The board, a shell on a socat pty in a new folder, logs each line and answers with reply.
    public class ComponentTests
    {
        private readonly ArduinoDeviceComponent _device = new();
        private readonly ArduinoStepperComponent _stepper = new();

        public ComponentTests()
        {
            // xUnit builds a new instance for each test, so each test gets its own folder with its
            // own dev, log and reply files.
            Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
            Process.Start("socat", new[] { "-T9", "pty,raw,echo=0,link=dev", "SYSTEM:while read l; do echo $l >>log; cat reply; done" });
            // Waits until socat has created the dev link, because opening the port before then
            // would fail.
            while (!File.Exists("dev")) { }
        }

        private object Move(object connection, string reply)
        {
            // The reply is written before the command goes out, because the shell reads this file
            // only after it logs the incoming line.
            File.WriteAllText("reply", reply);
            return _stepper.Solve(connection, 8, 2, 3, true, 400)[0];
        }

        [Fact]
        public void StepperIconIsEmbedded() => Assert.Equal(new Size(24, 24), _stepper.Icon_24x24.Size);

        [Fact]
        public void MoveReportsTheReply()
        {
            var connection = new GH_ObjectWrapper(_device.Solve("dev", true)[0]);
            Assert.Equal(true, Move(connection, "OK\r\n"));
            Assert.Equal("MV,3,2,8,1,400,1000,2000,1\n", File.ReadAllText("log"));
            Assert.Empty(_stepper.RuntimeMessages(Warning));
            Assert.Equal(false, Move(connection, "ERR\r\n"));
            Assert.Contains("Reply: ERR", _stepper.RuntimeMessages(Warning));
            // An empty reply leaves ReadLine waiting until the one-second timeout, so SendCommand
            // returns null.
            Move(connection, "");
            Assert.Contains("Reply: (timeout)", _stepper.RuntimeMessages(Warning));
        }

        [Fact]
        public void NothingIsSentWithoutAnOpenStepperConnection()
        {
            object connection = _device.Solve("dev", false)[0];
            _stepper.Solve(connection, 8, 2, 3);
            Assert.Single(_stepper.RuntimeMessages(Error));
            Assert.Null(_stepper.Solve(connection, 8, 2)[0]);
            Assert.Empty(_stepper.RuntimeMessages(Error));
            _device.Solve("none", true);
            Assert.Single(_device.RuntimeMessages(Error));
            // connection still refers to the port that was closed when the device switched to
            // none, so the stepper gets no open connection.
            _stepper.Solve(connection, 8, 2, 3);
            Assert.Contains("No open Arduino connection.", _stepper.RuntimeMessages(Warning));
            Assert.False(File.Exists("log"));
        }
    }
}
