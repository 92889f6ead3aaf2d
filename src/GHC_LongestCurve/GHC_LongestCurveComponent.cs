using System;
using System.Collections.Generic;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Rhino.Geometry.Collections;

namespace GHC_LongestCurve
{
    /// <summary>
    /// Component that picks the single longest non-null curve from a list.
    /// </summary>
    public class GHC_LongestCurveComponent : GH_Component
    {
        // Constructor
        public GHC_LongestCurveComponent()
            : base("GHC_LongestCurveComponent", "LC", "Finds and returns the longest curve from a collection of input curves", "Mensa", "Buffet")
        {
        }

        // Input and Output Registration
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
        // Input: List of curves
        pManager.AddCurveParameter("Curves", "C", "Add Curves", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        // Output: Longest curve
        pManager.AddCurveParameter("LongestCurve", "LG", "The longest curve among the inputs", GH_ParamAccess.item);
        }

        // The Solver
        protected override void SolveInstance(IGH_DataAccess DA)
        {
        // Pull the input curves from Grasshopper
        List<Curve> inputCurves = new List<Curve>();
        bool success = DA.GetDataList(0, inputCurves);

        // This pass computes lengths but keeps none of them, so it has no effect on the result.
        foreach (var curve in inputCurves)
        {
            if (curve != null)
            {
                var length = curve.GetLength();
            }
        }

        // Validate input
        if (!success || inputCurves.Count == 0)
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "No curves provided or input is invalid.");
            return;
        }

        // Stays null if every curve is null or has zero length, which leads to the warning below.
        Curve longestCurve = null;
        // Starting at zero means a curve must have a positive length to be chosen.
        double maxLength = 0;

        // Iterate through the input curves to find the longest one
        foreach (var curve in inputCurves)
        {
            if (curve == null) continue;

            // Access curve length or use another metric if required
            var currentLength = curve.GetLength();
            // Strict comparison keeps the first curve when several share the greatest length.
            if (currentLength > maxLength)
            {
                maxLength = currentLength;
                longestCurve = curve;
            }
        }

        if (longestCurve != null)
        {
            // Successfully found the longest curve and set it
            DA.SetData(0, longestCurve);
        }
        else
        {
            // Something went wrong
            AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Curve couldnt find");
        }
        }

        // (Optional) Provide a custom icon
        protected override System.Drawing.Bitmap Icon => null;

        // Component's unique ID
        public override Guid ComponentGuid => new Guid("bbf664cb-83eb-43d5-8c81-12b57fd849a4");
    }
}
