/*
 * Grasshopper component that outputs its input list with one run of items removed, the run being
 * set by a start index and a count. SolveInstance reads all three inputs, clamps them, and copies
 * every item outside the half-open range [start, start + count) to the single output, keeping the
 * original order.
 */
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Types;
using Mensa.Grasshopper.Properties;
using Rhino;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Mensa.Grasshopper.Components
{
    public class Ghc_Remain_Sub_List : GH_Component
    {
        public Ghc_Remain_Sub_List()
          : base("Remove Sublist",
                "RemoveSub",
                "Removes a specified sublist from a list based on start index and count by CalviTia",
                  "Mensa", "Dishwashing")
        {
        }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("List", "L", "Input list", GH_ParamAccess.list);
            pManager.AddIntegerParameter("Start Index", "i", "Start index of sublist to remove", GH_ParamAccess.item);
            pManager.AddIntegerParameter("Count", "C", "Number of items to remove", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Remaining", "R", "List after sublist removal", GH_ParamAccess.list);

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            List<object> originalList = new List<object>();
            int startIndex = 0, count = 0;

            if (!DA.GetDataList(0, originalList)) return;
            if (!DA.GetData(1, ref startIndex)) return;
            if (!DA.GetData(2, ref count)) return;

            // Clamp inputs
            startIndex = Math.Max(0, startIndex);
            count = Math.Max(0, count);
            // endIndex is capped at the list length. For example, with 5 items, start 3 and count
            // 10, endIndex is 5, so items 3 and 4 are dropped. The two clamps above first raise a
            // negative start or count to 0.
            int endIndex = Math.Min(startIndex + count, originalList.Count);

            // A start at or past the end of the list removes nothing, so the input list is passed
            // straight to the output.
            if (startIndex >= originalList.Count)
            {
                DA.SetDataList(0, originalList);
                return;
            }

            var newList = new List<object>();
            for (int i = 0; i < originalList.Count; i++)
            {
                // Keeps items before startIndex and items at or after endIndex. With count 0,
                // endIndex equals startIndex, so every item is kept.
                if (i < startIndex || i >= endIndex)
                    newList.Add(originalList[i]);
            }

            DA.SetDataList(0, newList);
        }

        protected override System.Drawing.Bitmap Icon => Resources.hand_heart;

        public override Guid ComponentGuid => new Guid("416CD4EE-F1D4-4DFE-8D4F-392A24CF95B0");
    }
}
