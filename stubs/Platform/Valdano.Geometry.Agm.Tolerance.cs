// Replacement for the maker's platform (Valdano.Geometry.Agm.Tolerance): a small working replacement holding only the members the add-in calls.
using System;
using SpaceClaim.Api.V16.Geometry;

namespace Valdano.Geometry.Agm.Tolerance
{
    // Length comparisons within the host's linear resolution.
    public static class Tolerance
    {
        public static bool IsNumericalEqualLength(double a, double b) => Math.Abs(a - b) <= Accuracy.LinearResolution;
        public static bool IsNumericalGreaterLength(double a, double b) => a - b > Accuracy.LinearResolution;
        public static bool IsNumericalAlmostEqual(double a, double b, double tolerance) => Math.Abs(a - b) <= tolerance;
    }
}
