/*
 * Filters a list of points to those whose Z is at or above a threshold, keeping them in input
 * order. AddedToDocument also prepares a delegate that rebuilds the outputs from the keys of the
 * Global dictionary, one tree output per key, and then re-solves. ToDataTree spreads nested
 * enumerables over tree paths, and ToDictionary maps an object's public property names to their
 * values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Grasshopper;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Data;

namespace Mensa.Grasshopper
{
    /// <summary>
    /// Component that keeps only points lying at or above a Z threshold.
    /// </summary>
    public class Cull_Z : GH_Component, IGH_VariableParameterComponent
    {
        Action ExpireComponent;
        Action setInputsAndExpireComponent;
        Dictionary<string, List<object>> Global;
        List<object> Objects = new List<object>();
        List<string> Properties = new List<string>();

        public Cull_Z() : base("Cull_z", "CZ", "Removes points below a specified Z-coordinate threshold", "Mensa", "Trash Area") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Objects", "O", "Objects to Cull", GH_ParamAccess.list);
            pManager.AddNumberParameter("Z Threshold", "ZT", "Z Threshold", GH_ParamAccess.item); // Input for Z threshold
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Culled Points", "CP", "Culled Points", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double Z_Threshold = 0.0;
            List<Point3d> allPoints = new List<Point3d>();
            if (allPoints == null)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No Points found");
                return;
            }
            if (!DA.GetDataList(0, allPoints)) return; // Get input objects
            if (!DA.GetData(1, ref Z_Threshold)) return; // Get Z Threshold

            // Cull points lower than Z threshold
            var culledPoints = new List<Point3d>();

            foreach (var point in allPoints)
            {
                // Points exactly at the threshold are kept.
                if (point.Z >= Z_Threshold)
                {
                    culledPoints.Add(point);
                }
            }

            // Example: threshold 0 with points at Z -1, 0 and 2 keeps the last two.
            DA.SetDataList(0, culledPoints); // Output culled points
        }

        public override void AddedToDocument(GH_Document document)
        {
        base.AddedToDocument(document);
        ExpireComponent = () => ExpireSolution(true);

        // The delegate is only stored here and runs when invoked; it reads Global at that time, so
        // Global must already hold the wanted names.
        setInputsAndExpireComponent = () =>
        {
            // Remove unnecessary output parameters
            for (int i = Params.Output.Count - 1; i >= 0; i--)
            {
                var output = Params.Output[i];
                // An output survives only when both its Name and NickName are keys; walking from
                // the last index down keeps the indices still to visit valid as outputs are
                // removed.
                if (!Global.Keys.Contains(output.Name) || !Global.Keys.Contains(output.NickName))
                {
                    Params.UnregisterOutputParameter(output, true);
                }
            }
            Params.OnParametersChanged();

            // Add new geometry goo for datanames
            foreach (var key in Global.Keys)
            {
                // Outputs are matched by Name alone here, so a key that already has an output is
                // not added twice.
                if (Params.Output.FirstOrDefault(q => q.Name == key) == null)
                {
                    var geometryGoo = getGhParameter(key);
                    Params.RegisterOutputParam(geometryGoo);
                }
            }

            Params.OnParametersChanged();
            ExpireSolution(true);
        };
    }

        /// <summary>
        /// Trace for [a, [b, c], [d]] with an empty path: a goes to {} at index 0, [b, c] sets the
        /// path to {0} and puts b and c there at indices 0 and 1, and [d] raises it to {1} with d
        /// at index 0. Strings count as plain items. The path list passed in is itself extended
        /// when this level meets a sublist.
        /// </summary>
        private void ToDataTree(IEnumerable list, ref DataTree<object> Tree, List<int> path)
        {
            int j = 0;
            int i = 0;
            bool SublistFirstFlag = false;
            foreach (var item in list)
            {
                if (item is IEnumerable && item is not string)
                {
                    if (SublistFirstFlag is false)
                    {
                        // The first sublist at this level adds a new path index; later sublists
                        // increment it instead. Each sublist gets its own copy of the path, so the
                        // indices it adds below do not reach its siblings.
                        path.Add(i);
                        SublistFirstFlag = true;
                    }
                    else
                        path[path.Count - 1]++;
                    ToDataTree(item as IEnumerable, ref Tree, new List<int>(path));
                }
                else
                {
                    var treePath = new GH_Path(path.ToArray());
                    // j counts only the plain items at this level, so each one gets the next index
                    // within its branch.
                    Tree.Insert(item, treePath, j++);
                }
            }
        }

        public bool CanInsertParameter(GH_ParameterSide side, int index) => false;
        public bool CanRemoveParameter(GH_ParameterSide side, int index) => false;
        public IGH_Param CreateParameter(GH_ParameterSide side, int index) => null;
        public bool DestroyParameter(GH_ParameterSide side, int index) => false;
        public void VariableParameterMaintenance() { }

        /// <summary>
        /// The key becomes both Name and NickName, which is what the removal check in the rebuild
        /// delegate looks for.
        /// </summary>
        Param_GenericObject getGhParameter(string key)
        {
        return new Param_GenericObject
        {
            Name = key,
            NickName = key,
            MutableNickName = false,
            Access = GH_ParamAccess.tree
        };
        }

        protected override System.Drawing.Bitmap Icon => Mensa.Grasshopper.Properties.Resources.bulldozer;

        public override Guid ComponentGuid => new Guid("3417dd2d-26e2-43e9-8d09-3a45a570b611");
    }

    public static class ToDictExtension
    {
        public static Dictionary<string, object> ToDictionary(this object myObj)
        {
            var dict = new Dictionary<string, object>();

            // Each public property is read; any whose read throws, such as an indexer read without
            // an index, is left out rather than stopping the loop. A null object throws on GetType
            // before the loop starts.
            foreach (var prop in myObj.GetType().GetProperties())
            {
                try
                {
                    dict[prop.Name] = prop.GetValue(myObj);
                }
                catch { }
            }
            return dict;
        }
    }
}
