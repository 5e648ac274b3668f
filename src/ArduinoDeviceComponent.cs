/*
 * A Grasshopper component that turns a port name into an ArduinoConnection output. It keeps one
 * open port across solves and reopens only when the port name changes. Each solve also copies the
 * stepper-mode input onto the connection's Mode.
 */
using System;
using System.Drawing;
using Grasshopper.Kernel;

namespace Arduino
{
    public class ArduinoDeviceComponent : GH_Component
    {
        private ArduinoConnection _connection;

        public ArduinoDeviceComponent()
            : base("Arduino Device", "Device", "Serial connection to the board", "Appendage", "Arduino") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("Port", "Port", "Serial port", GH_ParamAccess.item);
            pManager.AddBooleanParameter("Stepper Mode", "Step", "Board runs AppendageStepper", GH_ParamAccess.item, false);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Connection", "Dev", "To the Stepper", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string port = null;
            bool stepperMode = false;
            if (!DA.GetData(0, ref port)) return;
            DA.GetData(1, ref stepperMode);
            // On the first solve the field is null, so PortName reads as null and any given port
            // opens a new connection.
            if (_connection?.PortName != port)
            {
                _connection?.Close();
                _connection = null; // a failed open is retried next solve
                _connection = new ArduinoConnection(port);
            }
            // This is updated even when the port is reused, so flipping the input changes Mode on
            // the connection already handed out.
            _connection.Mode = stepperMode ? "STEP" : null;
            DA.SetData(0, _connection);
        }

        protected override Bitmap Icon => IconLoader.Get("Device.png");

        public override Guid ComponentGuid => new Guid("c4e1b7a2-5d38-4f06-9a6e-2b8d3f71e954");
    }
}
