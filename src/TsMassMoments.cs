/*
 * Holds three moments along X, Y and Z as a value type whose properties can be set only in the
 * constructor. Two instances compare by rounding each component to 12 decimal places. The == and
 * != operators and the object Equals overload all go through the typed Equals, so every comparison
 * uses the same rounding.
 */
using System;

namespace Valdano.DradaRio.BoostDesign
{
    public struct TsMassMoments
    {
        #region Construction

        /// <summary>
        /// Chaining to this() default-initializes the struct, which older C# versions require
        /// before a struct constructor can assign auto-properties.
        /// </summary>
        public TsMassMoments(double momentAlongX, double momentAlongY, double momentAlongZ) : this()
        {
            MomentAlongX = momentAlongX;
            MomentAlongY = momentAlongY;
            MomentAlongZ = momentAlongZ;
        }

        #endregion Construction

        #region Properties

        public double MomentAlongX { get; private set; }

        public double MomentAlongY { get; private set; }

        public double MomentAlongZ { get; private set; }

        #endregion Properties

        #region Public Methods

        #region Operators

        public static bool operator ==(TsMassMoments a, TsMassMoments b)
        {
            return a.Equals(b);
        }

        public static bool operator !=(TsMassMoments a, TsMassMoments b)
        {
            return !a.Equals(b);
        }

        #endregion Operators

        #region Interface implementations

        public override bool Equals(object obj)
        {
            // Null or any other type returns false here, before the unboxing cast below could
            // throw.
            if (!(obj is TsMassMoments))
            {
                return false;
            }
            TsMassMoments tsMassMoments = (TsMassMoments)obj;
            return Equals(tsMassMoments);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public bool Equals(TsMassMoments other)
        {
            // For example, 1.0000000000001 and 1.0000000000004 both round to 1.0 at 12 places and
            // compare equal, while 1.0 and 1.000000000001 do not.
            return Math.Round(MomentAlongX, 12).Equals(Math.Round(other.MomentAlongX, 12)) &&
                   Math.Round(MomentAlongY, 12).Equals(Math.Round(other.MomentAlongY, 12)) &&
                   Math.Round(MomentAlongZ, 12).Equals(Math.Round(other.MomentAlongZ, 12));
        }

        #endregion Interface implementations

        #endregion Public Methods
    }
}
