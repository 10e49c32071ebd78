// Stand-in for the Lockstep framework's FixedMath (outside code): 16.16 fixed-point numbers on long.
namespace Lockstep
{
    public static class FixedMath
    {
        const int SHIFT_AMOUNT = 16;
        public const long One = 1L << SHIFT_AMOUNT;
        public const long Half = One / 2;
        const long FractionMask = One - 1;

        public static long Create(int value)
        {
            return (long)value << SHIFT_AMOUNT;
        }

        public static long Create(double value)
        {
            return (long)System.Math.Round(value * One);
        }

        public static long Mul(this long a, long b)
        {
            return (a * b) >> SHIFT_AMOUNT;
        }

        /// <summary>
        /// Largest whole number not above the value, still in fixed point.
        /// </summary>
        public static long Floor(long value)
        {
            return value & ~FractionMask;
        }

        public static long Min(long a, long b)
        {
            return a < b ? a : b;
        }

        public static long Max(long a, long b)
        {
            return a > b ? a : b;
        }

        public static int ToInt(this long value)
        {
            return (int)(value >> SHIFT_AMOUNT);
        }

        public static float ToFloat(this long value)
        {
            return value / (float)One;
        }
    }
}
