/*
 * Moves this component on the canvas so it sits to the right of the object wired into its first
 * input, with the X and Y inputs added as extra offsets. Each solve reads both offsets, takes the
 * first source's pivot and bounds, and overwrites this component's pivot. There are no outputs.
 */
using Grasshopper.Kernel;
using System;
using System.Drawing;
using Mensa.Grasshopper.Properties;
using Rhino.Geometry;
using System.Linq;
using System.Security.Policy;
using Rhino.DocObjects;


namespace Mensa.Grasshopper.Components
{
    public class WiggleComponent : GH_Component
    {
        public WiggleComponent()
          : base("Wiggle", "Wiggle",
              "Adjusts component positioning on canvas with X,Y offset controls",
              "Mensa", "Dumpster") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
            pManager.AddNumberParameter("X", "X", "X coordinate of the wiggle", GH_ParamAccess.item, 0.0);
            pManager.AddNumberParameter("Y", "Y", "Y coordinate of the wiggle", GH_ParamAccess.item, 0.0);

        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {

        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            double X = 0.0, Y = 0.0;
            // Both inputs default to 0. With no offsets, the pivot lands 40 units plus the
            // source's width to the right of the source pivot.
            DA.GetData(0, ref X);
            DA.GetData(1, ref Y);

            // Does nothing until a wire goes into the first input; Sources[0] is the only source used.
            if (this.Params.ElementAt(0).Sources.Count == 0) return;
            var sourceParam = this.Params.ElementAt(0).Sources[0];
            var currentBounds = this.Attributes.Bounds;
            var sourceBounds = sourceParam.Attributes.Bounds;

            var targetLocation = sourceParam.Attributes.Pivot;
            targetLocation.X += (sourceParam.Attributes.Bounds.Width + 40 + (float)X);
            // Y moves down by half the height difference plus the Y offset. For example, if this
            // component is 60 tall, the source is 40 tall and Y is 0, the move is +10.
            targetLocation.Y += ((currentBounds.Height - sourceBounds.Height) / 2 +(float)Y);

            // Only the pivot is assigned. The bounds used above were read before the move.
            Attributes.Pivot = targetLocation;
        }


        protected override System.Drawing.Bitmap Icon => Resources.arrows_out_cardinal;


        public override Guid ComponentGuid => new Guid("4332CA0C-2BB4-448A-83D3-2A614B8F922D");


    }


}
