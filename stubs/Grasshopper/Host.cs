// Stand-in for the host's share of Grasshopper (inside Rhino, neither served by any registry): loading a
// .gha, the component server, documents and the active canvas, written from what Mensa's code calls and
// what the start, examples/MensaHost, needs.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using Grasshopper.GUI.Canvas;
using Grasshopper.Kernel;

namespace Grasshopper
{
    public static class Instances
    {
        public static GH_ComponentServer ComponentServer { get; } = new GH_ComponentServer();
        public static GH_Canvas ActiveCanvas { get; } = new GH_Canvas();
    }
}

namespace Grasshopper.GUI.Canvas
{
    public class GH_Canvas
    {
        public GH_Document Document { get; set; }
    }
}

namespace Grasshopper.Kernel
{
    public class GH_Document
    {
        public string FilePath { get; set; }
        public List<IGH_DocumentObject> Objects { get; } = new List<IGH_DocumentObject>();

        public void AddObject(IGH_DocumentObject obj, bool update, int index)
        {
            Objects.Insert(Math.Min(index, Objects.Count), obj);
            ((GH_DocumentObject)obj).Attach(this);
        }

        /// <summary>Solves every expired component, in document order.</summary>
        public void NewSolution()
        {
            foreach (var component in Objects.OfType<GH_Component>().ToList())
                if (component.Expired) component.ComputeData();
        }
    }

    public interface IGH_ObjectProxy
    {
        Guid Guid { get; }
        string Name { get; }
        string NickName { get; }
        IGH_DocumentObject CreateInstance();
    }

    class GH_ObjectProxy : IGH_ObjectProxy
    {
        readonly Type type;

        public GH_ObjectProxy(Type type)
        {
            this.type = type;
            var component = (GH_Component)CreateInstance();
            Guid = component.ComponentGuid;
            Name = component.Name;
            NickName = component.NickName;
        }

        public Guid Guid { get; }
        public string Name { get; }
        public string NickName { get; }
        public IGH_DocumentObject CreateInstance() => (IGH_DocumentObject)Activator.CreateInstance(type);
    }

    public class GH_ComponentServer
    {
        public Dictionary<string, Bitmap> CategoryIcons { get; } = new Dictionary<string, Bitmap>();
        public Dictionary<string, char> CategorySymbolNames { get; } = new Dictionary<string, char>();
        public List<IGH_ObjectProxy> ObjectProxies { get; } = new List<IGH_ObjectProxy>();

        public void AddCategoryIcon(string category, Bitmap icon) => CategoryIcons[category] = icon;
        public void AddCategorySymbolName(string category, char symbol) => CategorySymbolNames[category] = symbol;

        /// <summary>
        /// Loads a plug-in as Grasshopper does: each GH_AssemblyPriority runs first, then the plug-in's
        /// GH_AssemblyInfo is read and every component is registered.
        /// </summary>
        public GH_AssemblyInfo LoadGHA(string path)
        {
            var types = Assembly.LoadFrom(path).GetExportedTypes().Where(type => !type.IsAbstract).ToList();
            foreach (var type in types.Where(typeof(GH_AssemblyPriority).IsAssignableFrom))
                ((GH_AssemblyPriority)Activator.CreateInstance(type)).PriorityLoad();
            var info = (GH_AssemblyInfo)Activator.CreateInstance(types.First(typeof(GH_AssemblyInfo).IsAssignableFrom));
            ObjectProxies.AddRange(types.Where(typeof(GH_Component).IsAssignableFrom).Select(type => new GH_ObjectProxy(type)));
            return info;
        }

        public IGH_DocumentObject EmitObject(Guid id) => ObjectProxies.FirstOrDefault(proxy => proxy.Guid == id)?.CreateInstance();

        /// <summary>
        /// The registered object with this name, else, when nickName is set, with this nickname; exact
        /// compares case too.
        /// </summary>
        public IGH_ObjectProxy FindObjectByName(string name, bool nickName, bool exact)
        {
            var comparison = exact ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
            return ObjectProxies.FirstOrDefault(proxy => string.Equals(proxy.Name, name, comparison))
                ?? (nickName ? ObjectProxies.FirstOrDefault(proxy => string.Equals(proxy.NickName, name, comparison)) : null);
        }
    }
}
