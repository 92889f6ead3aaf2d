/*
 * Reports where the saved Grasshopper document lives: its folder's full path, the folder name, the
 * parent folder's path and the folder's immediate subfolders. There are no inputs; each solve
 * reads the document's file path, derives the three names with Path methods and lists subfolders
 * with Directory.GetDirectories.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Grasshopper;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Parameters;
using Grasshopper.Kernel.Types;
using Rhino.Geometry;
using Grasshopper.Kernel.Data;
using System.IO;

namespace Mensa.Grasshopper
{
    public class Ghc_Get_Current_Directory : GH_Component
    {
        Action ExpireComponent, setInputsAndExpireComponent;
        Dictionary<string, List<object>> Global;
        List<object> Objects = new List<object>();
        List<string> Properties = new List<string>();


        public Ghc_Get_Current_Directory() : base("Current Directory Info", "CDI", "Get information about the current directory and its contents", "Mensa", "Reception") { }

        protected override void RegisterInputParams(GH_InputParamManager pManager)
        {

        }

        protected override void RegisterOutputParams(GH_OutputParamManager pManager)
        {
            pManager.AddTextParameter("Full Path", "FP", "Full path of current directory", GH_ParamAccess.item);
            pManager.AddTextParameter("Directory Name", "DN", "Name of current directory", GH_ParamAccess.item);
            pManager.AddTextParameter("Parent Path", "PP", "Path of parent directory", GH_ParamAccess.item);
            pManager.AddTextParameter("Child Directories", "CHD", "List of child directories", GH_ParamAccess.list);
        }

        protected override void SolveInstance(IGH_DataAccess DA)
        {
            // Get the realtive file path if the Grasshopper file is saved
            string filePath = this.OnPingDocument().FilePath;
            // Check if the document has been saved
            if (string.IsNullOrEmpty(filePath))
            {
                // Handle the case when the file has not been saved
                AddRuntimeMessage(GH_RuntimeMessageLevel.Warning, "Please save your Grasshopper file first!");
                // An unsaved document has no file path, so the warning is shown and all four
                // outputs stay empty.
                return;
            }

        // Get the directory of the Grasshopper file
        string currentDirectory = Path.GetDirectoryName(filePath);



            // Get current directory name
            string directoryName = Path.GetFileName(currentDirectory);

            // Get parent directory
            string parentDirectory = Path.GetDirectoryName(currentDirectory);
            
            // Get child directories
            try
            {

                // Example: a file at C:\Projects\Site\model.gh gives C:\Projects\Site, Site and
                // C:\Projects; at a drive root the parent path is null. GetDirectories returns
                // full paths of the direct subfolders only. The outputs are set only after the
                // listing succeeds, so a failure leaves every output empty.
                List<string> childDirs = Directory.GetDirectories(currentDirectory).ToList();

                DA.SetData(0, currentDirectory);
                DA.SetData(1, directoryName);
                DA.SetData(2, parentDirectory);
                DA.SetDataList(3, childDirs);
            }
            catch (Exception ex)
            {
                // Any exception from the listing, such as a folder removed since saving or denied
                // access, ends the run with this error.
                AddRuntimeMessage(GH_RuntimeMessageLevel.Error, "Error accessing directory: " + ex.Message);
            }
        }

        protected override System.Drawing.Bitmap Icon => Mensa.Grasshopper.Properties.Resources.arrow_line_up_duotone;

        //This is for the id 
        public override Guid ComponentGuid => new Guid("2417dd2d-26e2-43e9-8d09-3a45a570b611");

    }
}
