/*
 * Turns a list of numbers into points along the world X axis, one point per number and in input
 * order, with Y and Z fixed at zero. Grasshopper registers one list input and one list output,
 * then calls SolveInstance, which reads the numbers, maps them and writes the point list back.
 */
using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace Hackathon.Components
{
    public class GhC_ValuesToPoints : GH_Component
    {
        public GhC_ValuesToPoints()
            : base("ValuesToPoints Elvovio", // Display name
                   "ValToPt", // Short description
                   "Convert a list of numbers into points on the X-axis", // Longer description
                   "Category", // Tab in Grasshopper
                   "Subcategory") // Subcategory
        {
        }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
        pManager.AddNumberParameter("Values", "V", "List of X values", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        pManager.AddPointParameter("Points", "P", "Points on X-axis", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
        // Retrieve the input values
        var values = new List<double>();
        // If the list cannot be read, the error is shown and no output is set for this run.
        if (!DA.GetDataList(0, values))
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Failed to retrieve input values.");
            return;
        }

        // Use a foreach loop to create points on the X-axis
        var points = new List<Point3d>();
        foreach (var value in values)
        {
            // Example: values 1 and -2.5 give (1,0,0) and (-2.5,0,0); repeated values give points
            // on the same spot.
            points.Add(new Point3d(value, 0, 0));
        }

        // Set the output data
        DA.SetDataList(0, points);
        }
        protected override System.Drawing.Bitmap Icon => Mensa.Grasshopper.Properties.Resources.acorn;

        public override Guid ComponentGuid => new Guid("9B86A3C5-EA9F-41C6-96E6-29E84EFD3C4A");
    }
}
