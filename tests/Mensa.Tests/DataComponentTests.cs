/*
 * Checks the list and data components by running each one with text inputs, ";" between items and
 * "|" between branches. Outputs are read back as invariant-culture strings, and runtime messages
 * are joined as "Level: Text" lines. Most tests pair a normal case with one input that is empty,
 * out of range or of the wrong type. The last test reaches `ToDictExtension` by reflection through
 * the plugin assembly, found from a component instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Xunit;

namespace Mensa.Tests
{
    public class DataComponentTests
    {
        [Fact]
        public void CenterDomainPutsTheNegativeBoundFirstForEachLength()
        {
            // Each length L becomes the domain -L/2 To L/2: 10 gives -5 To 5, and 3 gives -1.5 To
            // 1.5.
            Assert.Equal(new[] { "-5 To 5", "-1.5 To 1.5" }, Canvas.Run("CN", "10;3").Out(0));
            Assert.Equal("Error: Invalid input data.", Canvas.Run("CN", "abc").Messages());
        }

        [Fact]
        public void CullZKeepsPointsAtOrAboveTheThreshold()
        {
            // With threshold 3, z = 3 is kept because the comparison is inclusive; z = 1 and z =
            // -2 are dropped.
            Assert.Equal(new[] { "0,0,3", "0,0,5" }, Canvas.Run("CZ", "0,0,1;0,0,3;0,0,5;1,1,-2", "3").Out(0));
            // One non-point item empties the whole output rather than dropping just that item.
            Assert.Empty(Canvas.Run("CZ", "0,0,1;hello", "0").Out(0));
        }

        /// <summary>
        /// Start 1, count 2 removes b and c. Start 5 is past the end, and count -2 is negative, so
        /// both remove nothing. Start -1 with count 2 removes the first two items.
        /// </summary>
        [Theory]
        [InlineData("1", "2", "a;d;e")]
        [InlineData("5", "1", "a;b;c;d;e")]
        [InlineData("1", "-2", "a;b;c;d;e")]
        [InlineData("-1", "2", "c;d;e")]
        public void RemoveSublistRemovesTheRunWithinTheList(string start, string count, string remaining)
        {
            Assert.Equal(remaining, string.Join(";", Canvas.Run("RemoveSub", "a;b;c;d;e", start, count).Out(0)));
        }

        [Fact]
        public void SortByTypeSplitsByTypeWithIndicesAndWarnsOfOtherTypes()
        {
            var sorted = Canvas.Run("SBT", "1;2.5;x;3;0,0,1");
            // Outputs 0–2 hold the integers (1, 3), doubles (2.5) and strings (x). Outputs 3–5
            // hold each group's indices in the input: 0,3; 1; 2. The point at index 4 fits no
            // group and draws the warning.
            Assert.Equal(new[] { "1,3", "2.5", "x", "0,3", "1", "2" }, Enumerable.Range(0, 6).Select(i => string.Join(",", sorted.Out(i))));
            Assert.StartsWith("Warning: Unsupported type at index 4:", sorted.Messages());
            // Appending null puts it at index 5. The re-solve must warn about it as "null" and
            // leave the integer output unchanged.
            sorted.Params.Input[0].Sources[0].VolatileData.Append(null, new GH_Path(0));
            sorted.ExpireSolution(true);
            Assert.Equal("1,3", string.Join(",", sorted.Out(0)));
            Assert.EndsWith("Warning: Unsupported type at index 5: null", sorted.Messages());
        }

        [Fact]
        public void BranchByIndexTakesTheBranchAtThatPosition()
        {
            // "a;b|c;d;e" has two branches, so index 1 selects the second.
            Assert.Equal(new[] { "c", "d", "e" }, Canvas.Run("BFI", "a;b|c;d;e", "1").Out(0));
            // Index 2 is past the last branch, so the output is empty and a warning is raised.
            var outOfRange = Canvas.Run("BFI", "a;b|c;d;e", "2");
            Assert.Empty(outOfRange.Out(0));
            Assert.Equal("Warning: Index is out of range.", outOfRange.Messages());
        }

        [Fact]
        public void ValuesToPointsPlacesEachValueOnTheXAxis()
        {
            Assert.Equal(new[] { "1,0,0", "2.5,0,0", "-3,0,0" }, Canvas.Run("ValToPt", "1;2.5;-3").Out(0));
            // Empty text wires no items, which yields no output and no messages.
            var empty = Canvas.Run("ValToPt", "");
            Assert.Empty(empty.Out(0));
            Assert.Empty(empty.RuntimeMessages);
        }

        [Fact]
        public void ShuffleKeepsTheSameCharacters()
        {
            var shuffled = Assert.Single(Canvas.Run("Shuffle", "abcdef").Out(0));
            // The order is random, so only the sorted characters are compared.
            Assert.Equal("abcdef", string.Concat(shuffled.OrderBy(c => c)));
        }

        [Fact]
        public void CurrentDirectoryInfoDescribesTheSavedDocumentsFolder()
        {
            // The "sub" folder gives the fourth output one subfolder to list.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, "sub"));
            // Setting `FilePath` makes the document count as saved. Outputs 0–3 are then the
            // folder, its name, its parent and its subfolders.
            var info = MensaHost.Program.Run(new GH_Document { FilePath = Path.Combine(folder, "def.gh") }, "CDI");
            Assert.Equal(new[] { folder, Path.GetFileName(folder), Path.GetDirectoryName(folder), Path.Combine(folder, "sub") },
                Enumerable.Range(0, 4).SelectMany(info.Out));
            Assert.Equal("Warning: Please save your Grasshopper file first!", Canvas.Run("CDI").Messages());
        }

        /// <summary>
        /// `Count` returns a value and `Broken` throws, so one property should be mapped and one
        /// left out.
        /// </summary>
        class Sample
        {
            public int Count => 3;
            public string Broken => throw new InvalidOperationException();
        }

        [Fact]
        public void ToDictionaryMapsPropertiesAndLeavesOutThoseThatThrow()
        {
            var mensa = Canvas.Run("CZ").GetType().Assembly;
            // The extension method is static, so it is invoked with a null target and the object
            // passed as its only argument.
            var dict = (Dictionary<string, object>)mensa.GetType("Mensa.Grasshopper.ToDictExtension").GetMethod("ToDictionary").Invoke(null, new object[] { new Sample() });
            Assert.Equal(new Dictionary<string, object> { ["Count"] = 3 }, dict);
        }
    }
}
