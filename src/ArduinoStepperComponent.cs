/*
 * Drives a single stepper motor from Grasshopper by sending one move command per solve over an
 * already opened Arduino connection. Inputs supply the connection, the wiring pins and the motion
 * settings. SolveInstance checks that the connection is open and in stepper mode, builds a
 * comma-separated command, sends it, and turns the reply into the OK output and any warning.
 * IconLoader supplies the component icon.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Types;

namespace Arduino
{
    public class ArduinoStepperComponent : GH_Component
    {
        public ArduinoStepperComponent()
            : base("Arduino Stepper",
                   "Stepper",
                   "Drives one stepper (STEP/DIR/EN) to an absolute target with trapezoidal accel via the AppendageStepper firmware.",
                   "Appendage",
                   "Arduino") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Connection", "Dev", "Connection from the Device component", GH_ParamAccess.item);
            pManager.AddIntegerParameter("EN Pin", "EnPin", "Arduino pin wired to driver EN", GH_ParamAccess.item);
            pManager.AddIntegerParameter("STEP Pin", "StepPin", "Arduino pin wired to driver STEP", GH_ParamAccess.item);
            pManager.AddIntegerParameter("DIR Pin", "DirPin", "Arduino pin wired to driver DIR", GH_ParamAccess.item);
            pManager.AddBooleanParameter("EN Value", "En", "Energize Motor(Value may be flipped depending on the driver)", GH_ParamAccess.item, false);
            pManager.AddIntegerParameter("Target", "Target", "Absolute target position in steps", GH_ParamAccess.item, 0);
            pManager.AddBooleanParameter("DIR Value", "Dir", "Rotation direction", GH_ParamAccess.item, true);
            pManager.AddIntegerParameter("Speed", "Speed", "Max speed in steps/s", GH_ParamAccess.item, 1000);
            pManager.AddIntegerParameter("Accel", "Accel", "Acceleration in steps/s²", GH_ParamAccess.item, 2000);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBooleanParameter("OK", "OK", "True if the board acknowledged", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            object connObj = null;
            // The starting values match the defaults registered for the optional inputs.
            int enPin = 0, stepPin = 0, dirPin = 0, target = 0, speed = 1000, accel = 2000;
            bool en = false;
            bool dir = true;

            // The connection and the three pins have no defaults, so a missing value ends the
            // solve without setting the OK output.
            if (!DA.GetData(0, ref connObj)) return;
            if (!DA.GetData(1, ref enPin)) return;
            if (!DA.GetData(2, ref stepPin)) return;
            if (!DA.GetData(3, ref dirPin)) return;
            // Inputs 4 to 8 have registered defaults, so their return values are ignored.
            DA.GetData(4, ref en);
            DA.GetData(5, ref target);
            DA.GetData(6, ref dir);
            DA.GetData(7, ref speed);
            DA.GetData(8, ref accel);

            // The connection may arrive directly or wrapped in a GH_ObjectWrapper after passing
            // through a generic parameter, so both forms are unwrapped.
            var conn = connObj as ArduinoConnection;
            if (conn == null && connObj is GH_ObjectWrapper w)
                conn = w.Value as ArduinoConnection;

            if (conn == null || !conn.IsOpen)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "No open Arduino connection.");
                return;
            }

            // The mode must equal "STEP" exactly, with the same case.
            if (conn.Mode != "STEP")
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Device is not in Stepper mode. Set the Device's \"Stepper Mode\" to true.");
                return;
            }

            // Fields go in this order: DIR pin, STEP pin, EN pin, direction flag, target, speed,
            // accel, enable flag, and each boolean becomes 1 or 0. For example, pins 3, 2 and 8
            // with dir true, target 400, speed 1000, accel 2000 and en true give
            // "MV,3,2,8,1,400,1000,2000,1".
            string cmd = "MV,"
                      + dirPin + ","
                      + stepPin + ","
                      + enPin + ","
                      + (dir ? 1 : 0) + ","
                      + target + ","
                      + speed + ","
                      + accel + ","
                      + (en ? 1 : 0);
            string reply = conn.SendCommand(cmd);
            // Only an exact "OK" reply counts as success, and a null reply is reported as a
            // timeout.
            DA.SetData(0, reply == "OK");

            if (reply != "OK")
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Reply: " + (reply ?? "(timeout)"));
        }

        public override GH_Exposure Exposure => GH_Exposure.tertiary;

        protected override Bitmap Icon => IconLoader.Get("Stepper.png");

        /// <summary>
        /// Grasshopper uses this GUID to identify the component in saved definitions, so it must
        /// stay fixed.
        /// </summary>
        public override Guid ComponentGuid => new Guid("7a2c4e60-8b1d-4f39-a5c7-1e3f9b2d6a48");
    }
}
