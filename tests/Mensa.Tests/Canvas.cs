using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Grasshopper.Kernel;

namespace Mensa.Tests
{
    /// <summary>Runs a component as MensaHost does: on a document, inputs wired from text, solved once.</summary>
    static class Canvas
    {
        public static GH_Component Run(string name, params string[] inputs) => MensaHost.Program.Run(new GH_Document(), name, inputs);

        public static List<string> Out(this GH_Component component, int output) =>
            component.Params.Output[output].VolatileData.AllData().Select(v => Convert.ToString(v, CultureInfo.InvariantCulture)).ToList();

        public static string Messages(this GH_Component component) =>
            string.Join("\n", component.RuntimeMessages.Select(m => $"{m.Level}: {m.Text}"));
    }
}
