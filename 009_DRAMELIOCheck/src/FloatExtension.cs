/*
 * Treats two floats or doubles as equal when their absolute difference is strictly below the
 * tolerance, 1e-10 by default; for example, 0.1+0.2 equals 0.3 as doubles.
 */
using System;

namespace DRAMELIO.Check
{
    public static class FloatExtension
    {
        public static Boolean EqualTo(this float thisValue, float value, float tolerence = 1e-10f)
        {
            return Math.Abs(thisValue - value) < tolerence;
        }

        public static Boolean EqualTo(this double thisValue, double value, double tolerence = 1e-10)
        {
            return Math.Abs(thisValue - value) < tolerence;
        }
    }
}
