/*
 * Loads the built Mensa.gha through `MensaHost` and checks what the Grasshopper component server
 * registers: the Mensa tab's icon and symbol, the plugin info, and every component with its icon.
 * The assembly disables parallel test runs, so the process-wide component server and environment
 * variable used across the tests are never touched by two tests at once.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Grasshopper;
using Grasshopper.Kernel;
using MensaHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Mensa.Tests
{
    public class PluginTests
    {
        [Fact]
        public void LoadingMensaGhaRegistersTheTabTheInfoAndAllComponents()
        {
            var info = Program.Load();
            var server = Instances.ComponentServer;
            Assert.Equal(24, server.CategoryIcons["Mensa"].Width);
            Assert.Equal('M', server.CategorySymbolNames["Mensa"]);
            Assert.Equal("Mensa", info.Name);
            Assert.Equal(new Guid("19b14276-5f94-4a50-af8e-9199c7b773b5"), info.Id);
            Assert.Equal("ZENRORIX", info.AuthorName);
            // The version is read from the built file itself, so the info must report the
            // assembly's real version.
            var built = AssemblyName.GetAssemblyName(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mensa.gha")).Version;
            Assert.Equal(built.ToString(), info.AssemblyVersion);
            // Each registered proxy is instantiated to inspect its nickname and icon.
            var components = server.ObjectProxies.Select(p => (GH_Component)p.CreateInstance()).ToList();
            Assert.Equal(13, components.Count);
            // Only LC and Shuffle have no icon; all others must be 24 pixels high.
            Assert.Equal(new[] { "LC", "Shuffle" }, components.Where(c => c.IconImage == null).Select(c => c.NickName).OrderBy(n => n));
            Assert.All(components.Where(c => c.IconImage != null), c => Assert.Equal(24, c.IconImage.Height));
        }
    }
}
