// Stand-in for RhinoCommon's Curve.GetLength(), the one member Mensa calls that Rhino3dm lacks: it measures
// the curve for real, a polyline exactly and any other curve by fine chords over each of its spans.
namespace Rhino.Geometry
{
    public static class CurveLength
    {
        public static double GetLength(this Curve curve)
        {
            if (curve.TryGetPolyline(out Polyline polyline)) return polyline.Length;
            const int chords = 1000;
            double length = 0;
            for (int span = 0; span < curve.SpanCount; span++)
            {
                var domain = curve.SpanDomain(span);
                var previous = curve.PointAt(domain.T0);
                for (int i = 1; i <= chords; i++)
                {
                    var point = curve.PointAt(domain.ParameterAt((double)i / chords));
                    length += previous.DistanceTo(point);
                    previous = point;
                }
            }
            return length;
        }
    }
}
