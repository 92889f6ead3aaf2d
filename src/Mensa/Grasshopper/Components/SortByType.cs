/*
 * Splits a flat list of Grasshopper values into integer, number and text lists, and pairs each
 * with a list of the positions those values had in the input. Each item is tested as GH_Integer,
 * then GH_Number, then GH_String, and goes into the first list it matches. All six outputs are
 * written once the loop ends.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Grasshopper.Kernel;
using Rhino.Geometry;
using Grasshopper.Kernel.Types;
using Grasshopper.Kernel.Data;
using Grasshopper;
using System.Drawing.Imaging;
using Grasshopper.GUI;
using Grasshopper.GUI.Canvas;
using Rhino;

using Mensa.Grasshopper.Properties;

namespace Mensa.Grasshopper.Components
{
    public class SortByType : GH_Component
    {
        public SortByType() : base("SortByType", "SBT", "Sorts mixed data into separate lists by type (integers, doubles, strings) with original indices by Dorsara", "Mensa", "Kitchen") { }

        protected override void RegisterInputParams(GH_Component.GH_InputParamManager pManager)
        {
            pManager.AddGenericParameter("Unsorted List", "UL", "Flattened list of unsorted variables", GH_ParamAccess.list);
        }

        protected override void RegisterOutputParams(GH_Component.GH_OutputParamManager pManager)
        {
            pManager.AddGenericParameter("Integer List", "IL", "List of integers from Original List", GH_ParamAccess.list);
            pManager.AddGenericParameter("Double List", "DL", "List of doubles from Original List", GH_ParamAccess.list);
            pManager.AddGenericParameter("String List", "SL", "List of strings from Original List", GH_ParamAccess.list);
            pManager.AddGenericParameter("Integer List Original Indices", "ILO", "Indices of integers from the Original Reference", GH_ParamAccess.list);
            pManager.AddGenericParameter("Double List Original Indices", "DLO", "Indices of doubles from the Original Reference", GH_ParamAccess.list);
            pManager.AddGenericParameter("String List Original Indices", "SLO", "Indices of strings from the Original Reference", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Each value list and its index list grow together, so entry k of an index output is
            // the input position of entry k in the matching value output.
            List<int> integerList = new List<int>();
            List<double> doubleList = new List<double>();
            List<string> stringList = new List<string>();
            List<int> integerListOriginalIndices = new List<int>();
            List<int> doubleListOriginalIndices = new List<int>();
            List<int> stringListOriginalIndices = new List<int>();

            List<IGH_Goo> mixedList = new List<IGH_Goo>();
            // When no list can be read, an error is shown and none of the six outputs is set.
            if (!DA.GetDataList(0, mixedList))
            {
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid input(s). Please provide a list.");
                return;
            }

            // Example: for items arriving as GH_Integer 3, GH_String "a", GH_Number 2.5 and
            // GH_Integer 7, the outputs are IL [3, 7] with ILO [0, 3], DL [2.5] with DLO [2], and
            // SL ["a"] with SLO [1].
            for (int i = 0; i < mixedList.Count; i++)
            {
                IGH_Goo item = mixedList[i];

                // The goo type decides the list, not the value. A GH_Number holding 4.0 is not a
                // GH_Integer, so it goes to the double list.
                var integer = item as GH_Integer;
                if (integer != null)
                {
                    integerList.Add(integer.Value);
                    integerListOriginalIndices.Add(i);
                    continue;
                }

                var number = item as GH_Number;
                if (number != null)
                {
                    doubleList.Add(number.Value);
                    doubleListOriginalIndices.Add(i);
                    continue;
                }

                // Text is matched only by goo type. A string such as "5" is not parsed and stays
                // in the string list.
                var text = item as GH_String;
                if (text != null)
                {
                    stringList.Add(text.Value);
                    stringListOriginalIndices.Add(i);
                    continue;
                }

                // Items of any other type, and empty items, appear in no output, and their index is
                // named in the warning.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, $"Unsupported type at index {i}: {item?.GetType().Name ?? "null"}");
            }

            // Outputs are set even when a list is empty, so an input with no supported items
            // yields six empty lists.
            DA.SetDataList(0, integerList);
            DA.SetDataList(1, doubleList);
            DA.SetDataList(2, stringList);
            DA.SetDataList(3, integerListOriginalIndices);
            DA.SetDataList(4, doubleListOriginalIndices);
            DA.SetDataList(5, stringListOriginalIndices);


        }


        protected override System.Drawing.Bitmap Icon => Resources.hand_eye_duotone;

        public override Guid ComponentGuid => new Guid("756E88FC-6A94-42B5-8A7C-459E31D39E70");

    }


}
