using System;
using System.Drawing;
using Grasshopper;
using Grasshopper.Kernel;
using Mensa.Grasshopper.Properties;
using System.Reflection;

namespace Mensa.Grasshopper
{
    /// <summary>
    /// Assembly metadata Grasshopper reads to show this plugin's name, icon and author.
    /// </summary>
    public class MensaInfo : GH_AssemblyInfo
    {
        // Display name of the plugin
        public override string Name => "Mensa";

        // Plugin icon (displayed in Grasshopper as its icon)
        public override Bitmap Icon => Resources.fork_knife_duotone;

        // Brief description of the plugin
        public override string Description => "A series of different components developed by ZENRORIX Students at the University of Vallezo";

        // Unique identifier for the plugin (GUID)
        public override Guid Id => new Guid("19b14276-5f94-4a50-af8e-9199c7b773b5");

        // Author's name
        public override string AuthorName => "ZENRORIX";

        // Author's contact info
        public override string AuthorContact => "https://www.zenrorix.example/";

        /// <summary>
        /// Reports the version of the built assembly, so it follows the build settings and cannot
        /// drift from them.
        /// </summary>
        public override string AssemblyVersion => GetType().Assembly.GetName().Version.ToString();
    }


    /// <summary>
    /// Runs before components load, so the "Mensa" tab has its icon and symbol when components
    /// first appear.
    /// </summary>
    public class CategoryIcon : GH_AssemblyPriority
    {
        public override GH_LoadingInstruction PriorityLoad()
        {
            Instances.ComponentServer.AddCategoryIcon("Mensa", Resources.fork_knife_duotone);
            Instances.ComponentServer.AddCategorySymbolName("Mensa", 'M');
            return GH_LoadingInstruction.Proceed;
        }
    }
}
