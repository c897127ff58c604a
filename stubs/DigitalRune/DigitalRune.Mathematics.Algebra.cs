// Replacement for a third-party mesh library (DigitalRune.Mathematics.Algebra) that NuGet does not serve; it holds only the members the add-in calls.
namespace DigitalRune.Mathematics.Algebra
{
    public struct Vector3F
    {
        public Vector3F(float x, float y, float z)
        {
            X = x;
            Y = y;
            Z = z;
        }

        public static Vector3F Zero => new Vector3F(0, 0, 0);

        public float X { get; set; }

        public float Y { get; set; }

        public float Z { get; set; }
    }

    /// <summary>A 4 x 4 matrix, row by row.</summary>
    public struct Matrix44F
    {
        private readonly float[] mElements;

        public Matrix44F(params float[] elements)
        {
            mElements = elements;
        }

        public static Matrix44F Identity => new Matrix44F(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1);

        public float this[int row, int column] => mElements == null ? (row == column ? 1 : 0) : mElements[row * 4 + column];

        public Vector3F TransformPosition(Vector3F p)
        {
            var w = Row(this, 3, p);
            return new Vector3F(Row(this, 0, p) / w, Row(this, 1, p) / w, Row(this, 2, p) / w);
        }

        private static float Row(Matrix44F m, int r, Vector3F p) => m[r, 0] * p.X + m[r, 1] * p.Y + m[r, 2] * p.Z + m[r, 3];
    }
}
