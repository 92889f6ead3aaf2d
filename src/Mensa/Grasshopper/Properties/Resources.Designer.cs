using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Resources;

namespace Mensa.Grasshopper.Properties
{
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [DebuggerNonUserCode]
    internal class Resources
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal Resources() { }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("Mensa.Grasshopper.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get => resourceCulture;
            set => resourceCulture = value;
        }

        internal static Bitmap acorn => (Bitmap)ResourceManager.GetObject("acorn", resourceCulture);

        internal static Bitmap airplane_tilt_duotone => (Bitmap)ResourceManager.GetObject("airplane_tilt_duotone", resourceCulture);

        internal static Bitmap align_center_horizontal_simple_duotone__1_ => (Bitmap)ResourceManager.GetObject("align_center_horizontal_simple_duotone__1_", resourceCulture);

        internal static Bitmap arrow_line_up_duotone => (Bitmap)ResourceManager.GetObject("arrow_line_up_duotone", resourceCulture);

        internal static Bitmap arrows_out_cardinal => (Bitmap)ResourceManager.GetObject("arrows_out_cardinal", resourceCulture);

        internal static Bitmap bowl_steam => (Bitmap)ResourceManager.GetObject("bowl_steam", resourceCulture);

        internal static Bitmap brain_duotone => (Bitmap)ResourceManager.GetObject("brain_duotone", resourceCulture);

        internal static Bitmap bulldozer => (Bitmap)ResourceManager.GetObject("bulldozer", resourceCulture);

        internal static Bitmap cookie => (Bitmap)ResourceManager.GetObject("cookie", resourceCulture);

        internal static Bitmap copy_duotone => (Bitmap)ResourceManager.GetObject("copy_duotone", resourceCulture);

        internal static Bitmap fork_knife_duotone => (Bitmap)ResourceManager.GetObject("fork_knife_duotone", resourceCulture);

        internal static Bitmap hand_eye_duotone => (Bitmap)ResourceManager.GetObject("hand_eye_duotone", resourceCulture);

        internal static Bitmap hand_heart => (Bitmap)ResourceManager.GetObject("hand_heart", resourceCulture);

        internal static Bitmap rainbow_light => (Bitmap)ResourceManager.GetObject("rainbow_light", resourceCulture);
    }
}
