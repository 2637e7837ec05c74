// Stand-in for UnityEngine's Random (Unity engine): a seedable pseudo-random generator (xorshift128).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private static uint s0;
        private static uint s1;
        private static uint s2;
        private static uint s3;

        static Random()
        {
            InitState(Environment.TickCount);
        }

        public static void InitState(int seed)
        {
            // Spread the seed over the four state words, well mixed (never all zero).
            uint s = (uint)seed;
            s0 = Mix(ref s);
            s1 = Mix(ref s);
            s2 = Mix(ref s);
            s3 = Mix(ref s) | 1u;
        }

        private static uint Mix(ref uint s)
        {
            s += 0x9E3779B9u;
            uint z = s;
            z = (z ^ (z >> 16)) * 0x85EBCA6Bu;
            z = (z ^ (z >> 13)) * 0xC2B2AE35u;
            return z ^ (z >> 16);
        }

        private static uint NextUInt()
        {
            uint t = s0 ^ (s0 << 11);
            s0 = s1;
            s1 = s2;
            s2 = s3;
            s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
            return s3;
        }

        /// <summary>A float between min and max, both included.</summary>
        public static float Range(float min, float max) => min + (max - min) * ((NextUInt() & 0x7FFFFFu) / (float)0x7FFFFFu);

        /// <summary>An int from min up to but not including max (min when they are equal).</summary>
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            if (min < max)
            {
                return (int)(min + (long)(NextUInt() % (uint)((long)max - min)));
            }
            return (int)(min - (long)(NextUInt() % (uint)((long)min - max)));
        }

        public static int RandomRange(int min, int max) => Range(min, max);
    }
}
