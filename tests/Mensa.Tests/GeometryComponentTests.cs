/*
 * Checks the geometry components, wiring them from text where ";" separates items and spaces
 * separate the points of each one. `Starts` reads the lowest bounding-box coordinate on one axis
 * for each output geometry, and `End` reads the end point of the single output curve. Spacing
 * tests compare those starts to step multiples. The longest-curve tests cover degenerate and empty
 * input, and a source built in code that holds an arc.
 */
using System.Linq;
using Grasshopper.Kernel;
using Grasshopper.Kernel.Data;
using Grasshopper.Kernel.Parameters;
using Rhino.Geometry;
using Xunit;

namespace Mensa.Tests
{
    public class GeometryComponentTests
    {
        /// <summary>
        /// Returns, in output order, each geometry's bounding-box minimum on `axis` (0 = X, 2 = Z).
        /// </summary>
        static double[] Starts(GH_Component component, int axis) =>
            component.Params.Output[0].VolatileData.AllData().Select(g => ((GeometryBase)g).GetBoundingBox(true).Min[axis]).ToArray();

        static Point3d End(GH_Component component) => ((Curve)component.Params.Output[0].VolatileData.AllData().Single()).PointAtEnd;

        [Fact]
        public void LongestCurveReturnsTheLongestAndReportsWhenThereIsNone()
        {
            // The bent polyline is the longest, though its ends are nearer than the straight one's.
            Assert.Equal(new Point3d(5, 10, 0), End(Canvas.Run("LC", "0,0,0 3,4,0;0,0,0 12,0,0;0,0,0 0,10,0 5,10,0")));
            // Both curves have zero length, so no longest curve exists and a warning follows.
            Assert.Equal("Warning: Curve couldnt find", Canvas.Run("LC", "0,0,0 0,0,0;1,1,1 1,1,1").Messages());
            Assert.Equal("Error: No curves provided or input is invalid.", Canvas.Run("LC", "").Messages());
        }

        [Fact]
        public void LongestCurveMeasuresCurvesThatAreNoPolylines()
        {
            var longest = Canvas.Run("LC");
            var source = new Param_GenericObject();
            // The polyline is 6.2831 long. The unit circle's length is 2π ≈ 6.28319, slightly
            // more, so the arc must win. It would lose only if its length were underestimated.
            source.VolatileData.Append(new PolylineCurve(new[] { new Point3d(0, 0, 0), new Point3d(6.2831, 0, 0) }), new GH_Path(0));
            source.VolatileData.Append(new ArcCurve(new Circle(1)), new GH_Path(0));
            longest.Params.Input[0].Sources.Add(source);
            longest.ExpireSolution(true);
            Assert.IsType<ArcCurve>(longest.Params.Output[0].VolatileData.AllData().Single());
        }

        [Fact]
        public void DuplicateStacksCopiesAStepApartAndLeavesTheInputInPlace()
        {
            // A box 1 high, 3 copies, step 2: the copies start at Z = 0, 2 and 4.
            var duplicate = Canvas.Run("Dupe", "0,0,0 2,1,1", "3", "2");
            Assert.Equal(new[] { 0.0, 2, 4 }, Starts(duplicate, 2));
            // The source box still starts at Z = 0, so the copies are new objects and the input is
            // not moved.
            Assert.Equal(0, ((Brep)duplicate.Params.Input[0].Sources[0].VolatileData.AllData()[0]).GetBoundingBox(true).Min.Z);
            // A count of 0 gives no copies.
            Assert.Empty(Canvas.Run("Dupe", "0,0,0 2,1,1", "0", "2").Out(0));
            // Without the step input the component reports an error.
            Assert.Equal("Error: Invalid inputs", Canvas.Run("Dupe", "0,0,0 2,1,1", "3").Messages());
        }

        [Fact]
        public void GeoLineSpacesCopiesByTheirWidthOrOneWithoutWidth()
        {
            // The box is 3 wide in X, so 3 copies start at X = 0, 3 and 6.
            Assert.Equal(new[] { 0.0, 3, 6 }, Starts(Canvas.Run("GL", "0,0,0 3,0,0", "3"), 0));
            // This input has no X width, so spacing falls back to 1: starts 0 and 1.
            Assert.Equal(new[] { 0.0, 1 }, Starts(Canvas.Run("GL", "0,0,0 0,3,0", "2"), 0));
        }
    }
}
