using System;
using Grasshopper.Kernel;
using Rhino.Geometry;

namespace CenterDomain
{
    /// <summary>
    /// Component that turns a length into a text range centred on zero.
    /// </summary>
    public class CenterDomainComponent : GH_Component
    {
        // Constructor
        public CenterDomainComponent()
            : base("CenterDomain", "CN", "Creates a centered domain from negative to positive values based on input length", "Mensa", "Seating Area")
        {
        }

        // Input definition
        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {
        // Defaults to 0.0, so an unconnected input gives "0 To 0" rather than an error.
        pManager.AddNumberParameter("Length", "Length", "Desired Domain Lenght", GH_ParamAccess.item, 0.0);
        }

        // Output definition
        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
        pManager.AddTextParameter("Domain lenght", "Dlength", "Total Domain Length", GH_ParamAccess.item);
        }

        // Main logic
        protected override void SolveInstance(IGH_DataAccess DA)
        {
        double length = 0.0;

        if (!DA.GetData(0, ref length))
        {
            AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Invalid input data.");
            return;
        }

        // Half the length goes on each side, e.g. length 10 gives -5 and 5, written as "-5 To 5".
        double Centered_half = length / 2;
        double Negative_half = Centered_half * -1;
        // The negative bound comes first in the text, so a negative length gives the positive
        // bound first.
        string Domain_Name = $"{Negative_half} To {Centered_half}";
   
        DA.SetData(0,Domain_Name);
        }

        // Icon and GUID
        protected override System.Drawing.Bitmap Icon => Mensa.Grasshopper.Properties.Resources.align_center_horizontal_simple_duotone__1_;
        public override Guid ComponentGuid => new Guid("4b995402-274d-4f15-9a84-dd888ddaae9a");
    }
}
