// The start: does the host's part that Grasshopper does inside Rhino. It loads Mensa.gha through the
// Grasshopper stand-in, then lists the plug-in, or puts one component on a document, wires the inputs
// given as text into it, solves it once and prints what it gives.
using System;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Rhino.Geometry;

namespace MensaHost
{
    public static class Program
    {
        /// <summary>
        /// Cached result of Load; the component server appends proxies on each LoadGHA, so loading
        /// Mensa.gha a second time would register every component twice.
        /// </summary>
        static GH_AssemblyInfo plugin;

        /// <summary>
        /// Reads Mensa.gha beside the executable on the first call only; Main and Run both call it,
        /// so Run also works when a caller never goes through Main.
        /// </summary>
        public static GH_AssemblyInfo Load() =>
            plugin ?? (plugin = Instances.ComponentServer.LoadGHA(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mensa.gha")));

        /// <summary>MensaHost.exe [--doc FILE] [COMPONENT [INPUT ...]]</summary>
        public static int Main(string[] args)
        {
            var info = Load();
            var doc = new GH_Document();
            // The --doc option is taken only as the first two arguments; it gives the document a
            // full FilePath, and nothing is read from that file here.
            if (args.Length >= 2 && args[0] == "--doc")
            {
                doc.FilePath = Path.GetFullPath(args[1]);
                args = args.Skip(2).ToArray();
            }
            if (args.Length == 0)
            {
                List(info);
                return 0;
            }
            // The first remaining argument names the component, and every later one is the text
            // for one input, in input order.
            var component = Run(doc, args[0], args.Skip(1).ToArray());
            if (component == null)
            {
                Console.WriteLine($"No component is named \"{args[0]}\"; run without arguments to list them.");
                return 1;
            }
            Print(doc, component);
            return 0;
        }

        static void List(GH_AssemblyInfo info)
        {
            var server = Instances.ComponentServer;
            Console.WriteLine($"{info.Name} {info.AssemblyVersion}: {info.Description}");
            Console.WriteLine($"Author: {info.AuthorName}, {info.AuthorContact}; icon {Size(info.Icon)}");
            // Each tab with an icon is looked up in CategorySymbolNames as well, so every tab
            // needs an entry in both dictionaries or the indexer throws.
            foreach (var tab in server.CategoryIcons.Keys)
                Console.WriteLine($"Tab {tab}: icon {Size(server.CategoryIcons[tab])}, symbol {server.CategorySymbolNames[tab]}");
            foreach (var proxy in server.ObjectProxies)
            {
                // A proxy carries only its Guid and names, so a fresh instance is built to read
                // the category, exposure and icon.
                var c = (GH_Component)proxy.CreateInstance();
                Console.WriteLine($"{c.Category} > {c.SubCategory}: {c.Name} ({c.NickName}), {c.Exposure}, {(c.IconImage == null ? "no icon" : "icon " + Size(c.IconImage))}");
            }
        }

        static string Size(Bitmap icon) => $"{icon.Width}x{icon.Height}";

        /// <summary>
        /// Puts the component found by name or nickname on the document on the active canvas, wires one
        /// source holding each text into the inputs in order, and solves. Null when no component matches.
        /// </summary>
        public static GH_Component Run(GH_Document doc, string name, params string[] inputs)
        {
            Load();
            var proxy = Instances.ComponentServer.FindObjectByName(name, true, true);
            if (proxy == null) return null;
            // Set before the component exists, so anything that reaches for the active canvas
            // while the component is made or solved finds this document.
            Instances.ActiveCanvas.Document = doc;
            var component = (GH_Component)Instances.ComponentServer.EmitObject(proxy.Guid);
            // Attributes stay null until this call, and Print reads pivot and bounds from them;
            // the component sits at x 200, to the right of its sources at x 0.
            component.CreateAttributes();
            component.Attributes.Pivot = new PointF(200, 0);
            doc.AddObject(component, false, doc.Objects.Count);
            // Texts beyond the input count are dropped, and inputs without a text get no source
            // and keep their defaults.
            for (int i = 0; i < Math.Min(inputs.Length, component.Params.Input.Count); i++)
            {
                var input = component.Params.Input[i];
                var source = new Param_GenericObject { Name = "Panel", NickName = inputs[i] };
                source.CreateAttributes();
                // Sources stack 30 apart down the left, so the third one sits at 0,60.
                source.Attributes.Pivot = new PointF(0, 30 * i);
                // A '|' separates branches and a ';' separates items, so "1;2|3" gives branch {0}
                // with 1 and 2 and branch {1} with 3. Empty text gives no branch at all, yet the
                // source is still wired below, so that input gets no data rather than its default.
                var branches = inputs[i] == "" ? new string[0] : inputs[i].Split('|');
                for (int b = 0; b < branches.Length; b++)
                    foreach (var item in branches[b].Split(';')) source.VolatileData.Append(Value(item, input.Type), new GH_Path(b));
                doc.AddObject(source, false, doc.Objects.Count);
                input.Sources.Add(source);
            }
            // Only components solve here; the sources are parameters that already hold their data.
            doc.NewSolution();
            return component;
        }

        /// <summary>Text as a value of the input's kind; text that is none stays text.</summary>
        static object Value(string text, Type kind)
        {
            // The tests run in order, so for a generic input "2" becomes int 2 before the double
            // test is reached, while a number input gets 2.0. "1,2,3" parses as neither number
            // under the invariant culture and becomes a point, and "0,0,0 1,1,1" for a Brep input
            // becomes the box between those two corners.
            var culture = CultureInfo.InvariantCulture;
            var points = text.Split(' ').Select(Point).ToList();
            bool allPoints = points.All(p => p.HasValue);
            if ((kind == typeof(int) || kind == typeof(object)) && int.TryParse(text, NumberStyles.Integer, culture, out int integer)) return integer;
            if ((kind == typeof(double) || kind == typeof(object)) && double.TryParse(text, NumberStyles.Float, culture, out double number)) return number;
            // Only a bool input gets a boolean; anywhere else "true" stays text.
            if (kind == typeof(bool) && bool.TryParse(text, out bool boolean)) return boolean;
            if ((kind == typeof(Point3d) || kind == typeof(object)) && allPoints && points.Count == 1) return points[0].Value;
            // A curve or geometry input needs two or more points and gets the polyline through
            // them in the order given.
            if ((kind == typeof(Curve) || kind == typeof(GeometryBase)) && allPoints && points.Count > 1) return new PolylineCurve(points.Select(p => p.Value));
            if (kind == typeof(Brep) && allPoints && points.Count == 2) return Brep.CreateFromBox(new BoundingBox(points.Select(p => p.Value)));
            return text;
        }

        static Point3d? Point(string text)
        {
            // Exactly three comma-separated invariant numbers make a point; "1,2" or "1,x,3" give
            // null.
            var xyz = text.Split(',').Select(t => double.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : (double?)null).ToList();
            return xyz.Count == 3 && xyz.All(v => v.HasValue) ? new Point3d(xyz[0].Value, xyz[1].Value, xyz[2].Value) : (Point3d?)null;
        }

        static void Print(GH_Document doc, GH_Component component)
        {
            Console.WriteLine($"{component.Name} ({component.NickName})");
            foreach (var output in component.Params.Output)
                Console.WriteLine($"  {output.Name}: {string.Join("; ", output.VolatileData.AllData().Select(Show))}");
            foreach (var (level, text) in component.RuntimeMessages) Console.WriteLine($"  {level}: {text}");
            if (component.Message != null) Console.WriteLine($"  Message: {component.Message}");
            Console.WriteLine($"  {Place(component)}");
            // Anything else in the document was added while Run worked, for example by the
            // component itself.
            var sources = component.Params.Input.SelectMany(input => input.Sources).ToList();
            foreach (var source in sources) Console.WriteLine($"  source \"{source.NickName}\" {Place(source)}");
            foreach (var added in doc.Objects.Where(o => o != component && !sources.Contains(o)))
                Console.WriteLine($"  added to the document: {added.Name} ({added.NickName}) at {added.Attributes.Pivot.X},{added.Attributes.Pivot.Y}");
        }

        /// <summary>
        /// Geometry prints as its type and bounding box; other values use the invariant culture, so
        /// 1.5 never prints as 1,5.
        /// </summary>
        static string Show(object value) =>
            value is GeometryBase geometry ? $"{geometry.GetType().Name} {geometry.GetBoundingBox(true)}" : Convert.ToString(value, CultureInfo.InvariantCulture);

        static string Place(IGH_DocumentObject obj)
        {
            var bounds = obj.Attributes.Bounds;
            return $"pivot {obj.Attributes.Pivot.X},{obj.Attributes.Pivot.Y} bounds {bounds.X},{bounds.Y} {bounds.Width}x{bounds.Height}";
        }
    }
}
