// Stand-in for GameSparks.RT.RTData: indexed values of a real-time packet (vectors as called).
using System.Collections.Generic;

namespace GameSparks.RT
{
    public class RTData
    {
        readonly Dictionary<uint, RTVector> vectors = new Dictionary<uint, RTVector>();

        public RTData SetRTVector(uint index, RTVector value)
        {
            vectors[index] = value;
            return this;
        }

        public RTVector? GetRTVector(uint index)
        {
            RTVector value;
            if (vectors.TryGetValue(index, out value))
                return value;
            return null;
        }
    }
}
