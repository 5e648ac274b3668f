// Stand-in for the Grasshopper host: the members the plug-in calls; Solve does the canvas's part.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Grasshopper.Kernel
{
    public enum GH_ParamAccess { item }
    public enum GH_RuntimeMessageLevel { Warning, Error }
    public enum GH_Exposure { primary, tertiary }

    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool SetData(int index, object data);
    }

    public class GH_InputParamManager : List<object>
    {
        public void AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(null);
        public void AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => Add(null);
        public void AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access, int? @default = null) => Add(@default);
        public void AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access, bool? @default = null) => Add(@default);
    }

    public class GH_OutputParamManager : GH_InputParamManager { }

    public abstract class GH_Component : IGH_DataAccess
    {
        private readonly List<string>[] _messages = { new(), new() };
        private object[] _inputs, _outputs;

        /// <summary>
        /// This stub ignores all arguments, whereas Grasshopper keeps them as the component's name,
        /// nickname, description, category and subcategory.
        /// </summary>
        protected GH_Component(string name, string nickname, string description, string category, string subCategory) { }

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);
        public abstract Guid ComponentGuid { get; }
        public virtual GH_Exposure Exposure => GH_Exposure.primary;
        protected virtual Bitmap Icon => null;
        public Bitmap Icon_24x24 => Icon;

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text) => _messages[(int)level].Add(text);
        public IList<string> RuntimeMessages(GH_RuntimeMessageLevel level) => _messages[(int)level];

        public object[] Solve(params object[] inputs)
        {
            var ins = new GH_InputParamManager();
            var outs = new GH_OutputParamManager();
            RegisterInputParams(ins);
            RegisterOutputParams(outs);
            _inputs = ins.Select((d, i) => inputs.ElementAtOrDefault(i) ?? d).ToArray();
            _outputs = outs.ToArray();
            Array.ForEach(_messages, m => m.Clear());
            try { SolveInstance(this); }
            catch (Exception e) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, e.Message); }
            return _outputs;
        }

        bool IGH_DataAccess.GetData<T>(int index, ref T destination)
        {
            // This stub accepts only data that is already of type T, whereas Grasshopper also
            // tries to convert the input to the requested type.
            if (_inputs[index] is T value) destination = value;
            return _inputs[index] is T;
        }

        bool IGH_DataAccess.SetData(int index, object data) { _outputs[index] = data; return true; }
    }
}

namespace Grasshopper.Kernel.Types
{
    public record GH_ObjectWrapper(object Value);
}
