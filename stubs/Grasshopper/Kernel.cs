// Stand-in for Grasshopper's SDK (Grasshopper.dll), which no registry serves: the component types that
// Mensa's code calls, written from those calls. It also solves components, the host's share (see Host.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Linq;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Grasshopper.Kernel
{
    public enum GH_ParamAccess { item, list, tree }
    /// <summary>
    /// This stub has only Warning and Error; Grasshopper also has Blank and Remark.
    /// </summary>
    public enum GH_RuntimeMessageLevel { Warning, Error }
    public enum GH_Exposure { primary, secondary }
    public enum GH_LoadingInstruction { Proceed }
    public enum GH_ParameterSide { Input, Output }

    public interface IGH_Attributes
    {
        PointF Pivot { get; set; }
        RectangleF Bounds { get; }
    }

    /// <summary>
    /// Canvas attributes: an object's box starts at its pivot. A component is 120 wide and 20 high for
    /// each row of parameters; any other object is 100 by 20.
    /// </summary>
    public class GH_Attributes : IGH_Attributes
    {
        readonly IGH_DocumentObject owner;
        public GH_Attributes(IGH_DocumentObject owner) { this.owner = owner; }
        public PointF Pivot { get; set; }
        /// <summary>
        /// Bounds are a fixed size here, derived from the number of parameter rows; Grasshopper
        /// computes them in a layout pass of its attributes.
        /// </summary>
        public RectangleF Bounds => owner is GH_Component component
            ? new RectangleF(Pivot, new SizeF(120, 20 * Math.Max(1, Math.Max(component.Params.Input.Count, component.Params.Output.Count))))
            : new RectangleF(Pivot, new SizeF(100, 20));
    }

    public interface IGH_DocumentObject
    {
        string Name { get; }
        string NickName { get; set; }
        IGH_Attributes Attributes { get; }
        void CreateAttributes();
        void ExpireSolution(bool recompute);
    }

    public interface IGH_Component : IGH_DocumentObject { }

    public interface IGH_Param : IGH_DocumentObject
    {
        Type Type { get; }
        GH_ParamAccess Access { get; }
        List<IGH_Param> Sources { get; }
        GH_Structure<object> PersistentData { get; }
        GH_Structure<object> VolatileData { get; }
    }

    public abstract class GH_DocumentObject : IGH_DocumentObject
    {
        GH_Document document;
        internal bool Expired = true;

        protected GH_DocumentObject(string name, string nickname)
        {
            Name = name;
            NickName = nickname;
        }

        public string Name { get; set; }
        public string NickName { get; set; }
        /// <summary>Null until CreateAttributes gives the object its place on the canvas.</summary>
        public IGH_Attributes Attributes { get; private set; }
        public void CreateAttributes() => Attributes = new GH_Attributes(this);
        public GH_Document OnPingDocument() => document;

        internal void Attach(GH_Document document)
        {
            this.document = document;
            AddedToDocument(document);
        }

        public virtual void AddedToDocument(GH_Document document) { }

        /// <summary>Marks the object for solving; with recompute its document solves again.</summary>
        public void ExpireSolution(bool recompute)
        {
            // Only this object is marked in this stub; Grasshopper also expires every object
            // downstream of it.
            Expired = true;
            if (recompute) document?.NewSolution();
        }
    }

    /// <summary>
    /// A parameter: Type is the kind of value it takes. Input data comes from its sources, else from its
    /// persistent data (a default); outputs and sources hold theirs in VolatileData.
    /// </summary>
    public class GH_Param : GH_DocumentObject, IGH_Param
    {
        public GH_Param(string name, string nickname, Type type, GH_ParamAccess access) : base(name, nickname)
        {
            Type = type;
            Access = access;
        }

        /// <summary>
        /// Type is the plain value type here (double, Curve, object), unlike Grasshopper, where a
        /// parameter's Type is its goo type such as GH_Number; VolatileData likewise holds plain
        /// values, not goo.
        /// </summary>
        public Type Type { get; }
        public GH_ParamAccess Access { get; set; }
        public bool MutableNickName { get; set; } = true;
        public List<IGH_Param> Sources { get; } = new List<IGH_Param>();
        public GH_Structure<object> PersistentData { get; } = new GH_Structure<object>();
        public GH_Structure<object> VolatileData { get; } = new GH_Structure<object>();
    }

    public interface IGH_VariableParameterComponent
    {
        bool CanInsertParameter(GH_ParameterSide side, int index);
        bool CanRemoveParameter(GH_ParameterSide side, int index);
        IGH_Param CreateParameter(GH_ParameterSide side, int index);
        bool DestroyParameter(GH_ParameterSide side, int index);
        void VariableParameterMaintenance();
    }

    public class GH_ComponentParamServer : IEnumerable<IGH_Param>
    {
        public List<IGH_Param> Input { get; } = new List<IGH_Param>();
        public List<IGH_Param> Output { get; } = new List<IGH_Param>();
        public void RegisterOutputParam(IGH_Param param) => Output.Add(param);
        public bool UnregisterOutputParameter(IGH_Param param, bool isolate) => Output.Remove(param);

        /// <summary>Bounds follow the parameters as they are, so there is no layout to redo.</summary>
        public void OnParametersChanged() { }

        public IEnumerator<IGH_Param> GetEnumerator() => Input.Concat(Output).GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public abstract class GH_Component : GH_DocumentObject, IGH_Component
    {
        protected GH_Component(string name, string nickname, string description, string category, string subCategory)
            : base(name, nickname)
        {
            Category = category;
            SubCategory = subCategory;
            RegisterInputParams(new GH_InputParamManager(Params.Input));
            RegisterOutputParams(new GH_OutputParamManager(Params.Output));
        }

        public string Category { get; }
        public string SubCategory { get; }
        public GH_ComponentParamServer Params { get; } = new GH_ComponentParamServer();
        public string Message { get; set; }
        public List<(GH_RuntimeMessageLevel Level, string Text)> RuntimeMessages { get; } = new List<(GH_RuntimeMessageLevel, string)>();
        public virtual GH_Exposure Exposure => GH_Exposure.primary;
        public abstract Guid ComponentGuid { get; }
        protected abstract Bitmap Icon { get; }
        public Bitmap IconImage => Icon;

        public void AddRuntimeMessage(GH_RuntimeMessageLevel level, string text) => RuntimeMessages.Add((level, text));

        protected abstract void RegisterInputParams(GH_InputParamManager pManager);
        protected abstract void RegisterOutputParams(GH_OutputParamManager pManager);
        protected abstract void SolveInstance(IGH_DataAccess DA);

        /// <summary>
        /// Collects each input from its sources (else its default) and runs SolveInstance once per item of
        /// the longest item input, the last item repeating. An exception becomes an Error message.
        /// </summary>
        internal void ComputeData()
        {
            Expired = false;
            RuntimeMessages.Clear();
            foreach (var output in Params.Output) output.VolatileData.Clear();
            foreach (var input in Params.Input)
            {
                input.VolatileData.Clear();
                var sources = input.Sources.Count > 0 ? input.Sources.Select(s => s.VolatileData) : new[] { input.PersistentData };
                foreach (var data in sources)
                    foreach (var path in data.Paths)
                        foreach (var item in data.get_Branch(path)) input.VolatileData.Append(item, path);
            }
            // Every branch of an item input is flattened into one list and counted, unlike
            // Grasshopper, which matches data branch by branch. SolveInstance also runs when an
            // input has no data, whereas Grasshopper skips the component with a warning unless
            // that input is optional.
            int iterations = Params.Input.Where(p => p.Access == GH_ParamAccess.item).Select(p => p.VolatileData.AllData().Count).Concat(new[] { 1 }).Max();
            for (int i = 0; i < iterations; i++)
            {
                try { SolveInstance(new GH_DataAccess(this, i)); }
                catch (Exception ex) { AddRuntimeMessage(GH_RuntimeMessageLevel.Error, ex.Message); }
            }
        }

        public abstract class GH_ParamManager
        {
            readonly List<IGH_Param> parameters;
            internal GH_ParamManager(List<IGH_Param> parameters) { this.parameters = parameters; }

            protected IGH_Param Add<T>(string name, string nickname, GH_ParamAccess access)
            {
                var param = new GH_Param(name, nickname, typeof(T), access);
                parameters.Add(param);
                return param;
            }

            public void AddTextParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<string>(name, nickname, access);
            public void AddCurveParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Curve>(name, nickname, access);
            public void AddGenericParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<object>(name, nickname, access);
            public void AddGeometryParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<GeometryBase>(name, nickname, access);
            public void AddBrepParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Brep>(name, nickname, access);
        }

        public class GH_InputParamManager : GH_ParamManager
        {
            internal GH_InputParamManager(List<IGH_Param> parameters) : base(parameters) { }
            public void AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<double>(name, nickname, access);
            public void AddNumberParameter(string name, string nickname, string description, GH_ParamAccess access, double defaultValue) =>
                Add<double>(name, nickname, access).PersistentData.Append(defaultValue, new GH_Path(0));
            public void AddIntegerParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<int>(name, nickname, access);
            public void AddBooleanParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<bool>(name, nickname, access);
        }

        public class GH_OutputParamManager : GH_ParamManager
        {
            internal GH_OutputParamManager(List<IGH_Param> parameters) : base(parameters) { }
            public void AddPointParameter(string name, string nickname, string description, GH_ParamAccess access) => Add<Point3d>(name, nickname, access);
        }
    }

    public interface IGH_DataAccess
    {
        bool GetData<T>(int index, ref T destination);
        bool GetDataList<T>(int index, List<T> list);
        bool GetDataTree<T>(int index, out GH_Structure<T> tree);
        void SetData(int index, object data);
        void SetDataList(int index, IEnumerable data);
    }

    /// <summary>
    /// One iteration's access to a component's data. A value reaches T when it is a T, when it is a number
    /// or parsable text and T a number, or when T is goo (it is wrapped); a null item stays null where T can
    /// hold it; any other value fails the call.
    /// </summary>
    class GH_DataAccess : IGH_DataAccess
    {
        readonly GH_Component component;
        readonly int iteration;

        public GH_DataAccess(GH_Component component, int iteration)
        {
            this.component = component;
            this.iteration = iteration;
        }

        IGH_Param Input(int index) => component.Params.Input[index];
        bool HasData(int index) => Input(index).Sources.Count > 0 || Input(index).VolatileData.PathCount > 0;

        public bool GetData<T>(int index, ref T destination)
        {
            var items = Input(index).VolatileData.AllData();
            if (items.Count == 0 || !Cast(items[Math.Min(iteration, items.Count - 1)], out T value)) return false;
            destination = value;
            return true;
        }

        public bool GetDataList<T>(int index, List<T> list)
        {
            var values = new List<T>();
            foreach (var item in Input(index).VolatileData.AllData())
            {
                if (!Cast(item, out T value)) return false;
                values.Add(value);
            }
            list.AddRange(values);
            return HasData(index);
        }

        public bool GetDataTree<T>(int index, out GH_Structure<T> tree)
        {
            tree = new GH_Structure<T>();
            var data = Input(index).VolatileData;
            foreach (var path in data.Paths)
                foreach (var item in data.get_Branch(path))
                {
                    if (!Cast(item, out T value)) return false;
                    tree.Append(value, path);
                }
            return HasData(index);
        }

        /// <summary>
        /// Every output item goes to path {0} in this stub; Grasshopper puts it on the path of the
        /// iteration's input branch.
        /// </summary>
        public void SetData(int index, object data) => component.Params.Output[index].VolatileData.Append(data, new GH_Path(0));

        public void SetDataList(int index, IEnumerable data)
        {
            foreach (var item in data) SetData(index, item);
        }

        static bool Cast<T>(object value, out T result)
        {
            bool number = typeof(T) == typeof(double) || typeof(T) == typeof(int);
            if (number && value is string text && double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double parsed)) value = parsed;
            if (number && (value is double || value is int)) value = Convert.ChangeType(value, typeof(T), CultureInfo.InvariantCulture);
            if (typeof(IGH_Goo).IsAssignableFrom(typeof(T)) && value != null && !(value is IGH_Goo))
                value = value is int i ? new GH_Integer(i) : value is double d ? new GH_Number(d) : value is string s ? new GH_String(s) : (object)new GH_ObjectWrapper(value);
            result = value is T t ? t : default;
            return value is T || value == null && !typeof(T).IsValueType;
        }
    }

    public abstract class GH_AssemblyInfo
    {
        public abstract string Name { get; }
        public abstract Bitmap Icon { get; }
        public abstract string Description { get; }
        public abstract Guid Id { get; }
        public abstract string AuthorName { get; }
        public abstract string AuthorContact { get; }
        public abstract string AssemblyVersion { get; }
    }

    public abstract class GH_AssemblyPriority
    {
        public abstract GH_LoadingInstruction PriorityLoad();
    }
}

namespace Grasshopper.Kernel.Parameters
{
    public class Param_GenericObject : GH_Param
    {
        public Param_GenericObject() : base(null, null, typeof(object), GH_ParamAccess.item) { }
    }
}
