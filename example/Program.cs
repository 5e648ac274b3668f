/*
 * Opens a connection to the port in the first argument in stepper mode, then solves the stepper
 * component toward each later argument as an integer target and prints its first output with any
 * warnings and errors.
 */
using System;
using static Grasshopper.Kernel.GH_RuntimeMessageLevel;

namespace Arduino
{
    internal class Program
    {
        private static void Main(string[] args)
        {
            object connection = new ArduinoDeviceComponent().Solve(args[0], true)[0];
            var stepper = new ArduinoStepperComponent();
            foreach (string target in args[1..])
            {
                // EN pin 8, STEP pin 2, DIR pin 3, EN value true
                Console.WriteLine($"OK={stepper.Solve(connection, 8, 2, 3, true, int.Parse(target))[0]} "
                    + string.Join(" ", stepper.RuntimeMessages(Warning)) + string.Join(" ", stepper.RuntimeMessages(Error)));
            }
        }
    }
}
