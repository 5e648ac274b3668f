/*
 * A serial port at 115200 baud that opens when constructed and exchanges newline-terminated
 * command and reply lines, waiting at most one second for each reply.
 */
using System;
using System.IO.Ports;

namespace Arduino
{
    public class ArduinoConnection : SerialPort
    {
        public ArduinoConnection(string portName) : base(portName, 115200)
        {
            NewLine = "\n";
            ReadTimeout = 1000;
            Open();
        }

        /// <summary>
        /// ArduinoDeviceComponent sets this on every solve, to STEP or null.
        /// </summary>
        public string Mode { get; set; }

        // Drops a late reply to an earlier command; null on timeout.
        public string SendCommand(string command)
        {
            DiscardInBuffer();
            WriteLine(command);
            try { return ReadLine().Trim(); }
            catch (TimeoutException) { return null; }
        }
    }
}
