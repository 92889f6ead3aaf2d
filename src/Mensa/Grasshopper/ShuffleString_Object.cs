/*
 * Returns the input text with its characters randomly reordered; a new Random is made on each
 * solve, so each recompute can give a different order.
 */
using System;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;

namespace Mensa.Grasshopper
{
    public class ShuffleString_Object : GH_Component
    {
        public ShuffleString_Object() : base("Shuffle String Characters", "Shuffle", "Shuffles the characters of any string you provide", "Mensa", "Ausgabe") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddTextParameter("String", "S", "String to shuffle", GH_ParamAccess.item);
        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Shuffled String", "S", "Shuffled string", GH_ParamAccess.item);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            string input = "Default";

            if (!DA.GetData(0, ref input)) return;

            char[] characters = input.ToCharArray();
            Random random = new Random();

            for (int i = 0; i < characters.Length; i++)
            {
                // Fisher–Yates swap: j runs from i up to the last index, since Next excludes its
                // upper bound, and may equal i so a character can stay put. For "abc", the first
                // step might swap a and c to give "cba". An empty string skips the loop and
                // returns empty.
                int j = random.Next(i, characters.Length);
                char temp = characters[i];
                characters[i] = characters[j];
                characters[j] = temp;
            }

            string shuffled = new string(characters);
            DA.SetData(0, shuffled);
        }

        /// <summary>
        /// Secondary exposure places the component in the second group of its subcategory panel.
        /// </summary>
        public override GH_Exposure Exposure => GH_Exposure.secondary;
        protected override System.Drawing.Bitmap Icon => null;

        public override Guid ComponentGuid => new Guid("ad602c82-3d17-4b38-8255-1412c2645454");
    }
}
