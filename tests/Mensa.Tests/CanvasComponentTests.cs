/*
 * Checks components that act on the canvas: one that moves itself beside the source of its first
 * input, and a script component that sends a prompt to a chat completions endpoint and acts on the
 * reply. Each test builds components through `Canvas.Run` or `MensaHost.Program.Run`, which wire
 * inputs from text and solve once. The script tests run inside `ChatServer`, so the endpoint is
 * listening and `OPENAI_BASE_URL` names it before the component solves. `Set` then changes a wired
 * input and re-solves, to show how the component reacts after its first solve.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Xunit;

namespace Mensa.Tests
{
    public class CanvasComponentTests
    {
        [Fact]
        public void WiggleMovesNextToTheSourceOfItsFirstInput()
        {
            var wiggle = Canvas.Run("Wiggle", "10", "5");
            var source = wiggle.Params.Input[0].Sources[0].Attributes;
            // The expected pivot is 40 units right of the source's right edge plus the first input
            // (10). Vertically it centres the two components' heights and adds the second input
            // (5).
            var expected = new PointF(source.Pivot.X + source.Bounds.Width + 40 + 10, source.Pivot.Y + (wiggle.Attributes.Bounds.Height - source.Bounds.Height) / 2 + 5);
            Assert.Equal(expected, wiggle.Attributes.Pivot);
            // Without a wired source, nothing is reported and the pivot is left at (200, 0).
            var unwired = Canvas.Run("Wiggle");
            Assert.Equal("", unwired.Messages());
            Assert.Equal(new PointF(200, 0), unwired.Attributes.Pivot);
        }

        /// <summary>Starts the chat completions stand-in on a free port of this machine and points OPENAI_BASE_URL at it.</summary>
        static IDisposable ChatServer()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var url = $"http://127.0.0.1:{((IPEndPoint)probe.LocalEndpoint).Port}/v1";
            probe.Stop();
            // The variable is process-wide, so any component solved afterwards reaches this
            // server.
            Environment.SetEnvironmentVariable("OPENAI_BASE_URL", url);
            return OpenAi.Program.Start(url);
        }

        [Fact]
        public void ScriptMeOutputsTheCleanedReplyAndPlacesTheComponentsItNames()
        {
            // The third entry names no known component, so only the first two should be placed.
            const string json = "[{\"Name\":\"Shuffle String Characters\",\"Location\":{\"X\":10,\"Y\":20,\"Z\":0}},{\"Name\":\"CN\",\"Location\":{\"X\":300,\"Y\":40,\"Z\":0}},{\"Name\":\"NoSuchThing\",\"Location\":{\"X\":1,\"Y\":1,\"Z\":0}}]";
            using (ChatServer())
            {
                var doc = new GH_Document();
                // The prompt wraps the JSON in prose and a fenced block; output 0 must hold the
                // bare JSON alone.
                var script = MensaHost.Program.Run(doc, "CSC", "key", "Here:\n```json\n" + json + "\n```", "true");
                Assert.Equal(new[] { json }, script.Out(0));
                Assert.Equal("Success!", script.Message);
                // Skipping the first four objects leaves only the components placed from the
                // reply, in reply order.
                var placed = doc.Objects.Skip(4).ToList();
                Assert.Equal(new[] { "Shuffle String Characters", "CN" }, placed.Select(o => o.NickName));
                Assert.Equal(new[] { new PointF(10, 20), new PointF(300, 40) }, placed.Select(o => o.Attributes.Pivot));
            }
        }

        /// <summary>
        /// Replaces the data of the source wired to `input` with one item on path {0}. It then
        /// expires the component with recompute, so it solves again with the new value.
        /// </summary>
        static void Set(GH_Component component, int input, object value)
        {
            var data = component.Params.Input[input].Sources[0].VolatileData;
            data.Clear();
            data.Append(value, new GH_Path(0));
            component.ExpireSolution(true);
        }

        [Fact]
        public void ScriptMeCallsOnlyWhenRunTurnsTrue()
        {
            using (ChatServer())
            {
                var script = Canvas.Run("CSC", "key", "[]", "false");
                Assert.Empty(script.Out(0));
                // Flipping run from false to true makes the call, and output 0 becomes "[]".
                Set(script, 2, true);
                Assert.Equal(new[] { "[]" }, script.Out(0));
                // The prompt changes while run stays true, and the output keeps the earlier "[]".
                // A changed prompt alone does not make a new call.
                Set(script, 1, "[ ]");
                Assert.Equal(new[] { "[]" }, script.Out(0));
            }
        }

        [Fact]
        public void ScriptMeOutputsAScriptReplyAndReportsBrokenComponentJson()
        {
            using (ChatServer())
            {
                // The fences and the "csharp" tag are stripped, leaving only the script line.
                var script = Canvas.Run("CSC", "key", "```csharp\nA = x + y\n```", "true");
                Assert.Equal(new[] { "A = x + y" }, script.Out(0));
                Assert.Equal("", script.Messages());
                Assert.Equal("Success!", script.Message);
                // A reply starting with "[" is read as component JSON. When it doesn't parse, the
                // text is still output, an error is reported and the message reads "Failed".
                var broken = Canvas.Run("CSC", "key", "[just words", "true");
                Assert.Equal(new[] { "[just words" }, broken.Out(0));
                Assert.StartsWith("Error: ", broken.Messages());
                Assert.Equal("Failed", broken.Message);
            }
        }
    }
}
