// Stand-in for Unity's UnityEngine.Random (engine is not rebuilt): Unity's xorshift128 generator.
using System;

namespace UnityEngine
{
    public static class Random
    {
        static uint x;
        static uint y;
        static uint z;
        static uint w;

        static Random()
        {
            InitState(Environment.TickCount);
        }

        public static void InitState(int seed)
        {
            x = (uint)seed;
            y = x * 1812433253u + 1u;
            z = y * 1812433253u + 1u;
            w = z * 1812433253u + 1u;
        }

        static uint Next()
        {
            uint t = x ^ (x << 11);
            x = y;
            y = z;
            z = w;
            w = w ^ (w >> 19) ^ t ^ (t >> 8);
            return w;
        }

        // 0 to 1, both included.
        public static float value
        {
            get { return (Next() & 0x7FFFFF) / 8388607f; }
        }

        // The maximum is included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // The maximum is excluded; with max <= min the answer is min.
        public static int Range(int min, int max)
        {
            if (max <= min)
            {
                return min;
            }
            return (int)(min + Next() % (uint)((long)max - min));
        }
    }
}
