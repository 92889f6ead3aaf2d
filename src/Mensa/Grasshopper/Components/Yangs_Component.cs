/*
 * Defines three Grasshopper components that each read their inputs in SolveInstance and write one
 * list output. One pulls a single branch out of a data tree by its position, one stacks copies of
 * a Brep upward in Z, and one lines up copies of any geometry along X, spaced by their own width.
 * They share no state, and each copy is made with Duplicate before it is moved, so the input
 * geometry stays where it was.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Mensa.Grasshopper.Properties;
using Rhino.Geometry;

namespace Mensa.Grasshopper.Components
{
    // Component to extract branches by index
    public class Ghc_Branch_From_Index : GH_Component
    {
        public Ghc_Branch_From_Index() : base("Get branch by index", "BFI", "Extracts a specific branch from a DataTree by index by Bert", "Mensa", "Storage Room") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Tree", "T", "Tree to extract branch from", GH_ParamAccess.tree);
            pManager.AddIntegerParameter("Index", "I", "Branch index", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("Branch", "B", "Extracted branch", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GH_Structure<IGH_Goo> tree;
            int index = 0;

            if (!DA.GetDataTree(0, out tree)) return;
            if (!DA.GetData(1, ref index)) return;

            // The index counts positions in the tree's path list, not path numbers: for paths
            // {0;2}, {0;5} and {1;0}, index 1 picks {0;5}, while index 3 falls outside and only
            // warns.
            if (index < 0 || index >= tree.PathCount)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Index is out of range.");
                return;
            }

            GH_Path path = tree.Paths[index];
            // The branch items are copied into a new list, so the output does not share the tree's
            // own branch list.
            IList<IGH_Goo> branch = new List<IGH_Goo>(tree.get_Branch(path).Cast<IGH_Goo>());

            DA.SetDataList(0, branch);
        }

        protected override System.Drawing.Bitmap Icon => Resources.airplane_tilt_duotone;

        public override Guid ComponentGuid => new Guid("A77001CC-3B38-48AD-8FF3-2178583D4CDF");
    }
    public class Duplicate : GH_Component
    {
        public Duplicate() : base("Duplicate", "Dupe", "Creates multiple copies of a brep with Z-axis offset stepping", "Mensa", "Plate Stack") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddBrepParameter("Brep", "B", "Brep to duplicate", GH_ParamAccess.item);
            pManager.AddNumberParameter("Count", "C", "Number of duplicates", GH_ParamAccess.item);
            pManager.AddNumberParameter("Step", "O", "step for each duplicate", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddBrepParameter("Duplicates", "D", "Duplicated breps", GH_ParamAccess.list);
        }


        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // params input

            Brep brep = null;
            // Count comes in as a number, not an integer; the loop below truncates it, so 3.7
            // gives three copies and any value below 1 gives an empty list.
            double count = 0;
            double offsetDistance = 0;


            // Get
            bool hasBrep = DA.GetData(0, ref brep);
            bool hasCount = DA.GetData(1, ref count);
            bool hasOffset = DA.GetData(2, ref offsetDistance);

            // Validate

            if (!hasBrep || !hasCount || !hasOffset)
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid inputs");
                return;
            }

            List<Brep> duplicatedbrep = new List<Brep>();

            for (int i = 0; i < (int)count; i++)
            {
                Brep current = (Brep)brep.Duplicate();
                // Copy i rises by i times Step, so the first copy stays at the original height:
                // Count 3 with Step 2 gives offsets 0, 2 and 4.
                current.Transform(Transform.Translation(new Vector3d(0.0, 0.0, i * offsetDistance)));
                duplicatedbrep.Add(current);
            }

            DA.SetDataList(0, duplicatedbrep);
        }

        protected override System.Drawing.Bitmap Icon => Resources.copy_duotone;
        public override Guid ComponentGuid => new Guid("7C449094-7EE5-45B9-B69D-8172723C46BF");
    }

    // Component to create a linear array of geometry
    public class Ghc_GeoLine : GH_Component
    {
        public Ghc_GeoLine() : base("GeoLine", "GL", "Creates linear array of geometry with automatic spacing by Brarano", "Mensa", "Serving Line") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddGeometryParameter("Geometry", "G", "The geometry to be arranged", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Count", "N", "Number of copies", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddGeometryParameter("Result", "R", "Ordered geometries", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            GeometryBase geometry = null;
            int count = 0;

            if (!DA.GetData(0, ref geometry))
                return;

            if (!DA.GetData(1, ref count))
                return;

            List<GeometryBase> results = new List<GeometryBase>();

            // Compute auto spacing from the input geometry's bounding box in X direction
            double boundingBoxSize = geometry.GetBoundingBox(accurate: true).Diagonal.X;
            // Diagonal.X is the box width along world X, so copies sit edge to edge; a width under
            // 1e-6, such as a line drawn along Y, would put every copy on the same spot, so a
            // spacing of 1 unit is used instead.
            if (boundingBoxSize < 1e-6)
                boundingBoxSize = 1.0; // minimal safe spacing

            // Example: a box 4 units wide with Count 3 gives copies moved by 0, 4 and 8 along X,
            // the first matching the input; a Count of zero or less leaves the list empty.
            for (int i = 0; i < count; i++)
            {
                GeometryBase copy = geometry.Duplicate();
                Transform xForm = Transform.Translation(new Vector3d(i * boundingBoxSize, 0, 0));
                copy.Transform(xForm);
                results.Add(copy);
            }

            DA.SetDataList(0, results);
        }

        protected override System.Drawing.Bitmap Icon => Resources.cookie;
        public override Guid ComponentGuid => new Guid("7C6A327A-4E0A-4E1C-8357-5B8A5E3CB7E0");
    }
}
