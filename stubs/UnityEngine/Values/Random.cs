// Stand-in for UnityEngine's Random: a seedable xorshift128 generator of its own; Random.State is a copyable value.
using System;

namespace UnityEngine
{
    public static class Random
    {
        [Serializable]
        public struct State
        {
            [SerializeField] internal int s0;
            [SerializeField] internal int s1;
            [SerializeField] internal int s2;
            [SerializeField] internal int s3;
        }

        static State current = Seeded(Environment.TickCount);

        static State Seeded(int seed)
        {
            State s;
            s.s0 = seed;
            s.s1 = unchecked(s.s0 * 1812433253 + 1);
            s.s2 = unchecked(s.s1 * 1812433253 + 1);
            s.s3 = unchecked(s.s2 * 1812433253 + 1);
            return s;
        }

        public static void InitState(int seed)
        {
            current = Seeded(seed);
        }

        public static State state
        {
            get { return current; }
            set { current = value; }
        }

        static uint Next()
        {
            uint t = (uint)current.s0;
            t ^= t << 11;
            t ^= t >> 8;
            uint w = (uint)current.s3;
            current.s0 = current.s1;
            current.s1 = current.s2;
            current.s2 = current.s3;
            w = w ^ (w >> 19) ^ t;
            current.s3 = (int)w;
            return w;
        }

        public static float value
        {
            get { return (Next() & 0x7FFFFF) / 8388607f; }
        }

        public static float Range(float min, float max)
        {
            float t = value;
            return min * (1f - t) + max * t;
        }

        public static int Range(int min, int max)
        {
            long range = (long)max - min;
            if (range == 0)
                return min;
            if (range > 0)
                return (int)(min + (long)(Next() % (ulong)range));
            return (int)(min - (long)(Next() % (ulong)(-range)));
        }
    }
}
