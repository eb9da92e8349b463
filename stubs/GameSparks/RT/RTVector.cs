// Stand-in for GameSparks.RT.RTVector: a vector of two to four optional floats.
namespace GameSparks.RT
{
    public struct RTVector
    {
        public float? x;
        public float? y;
        public float? z;
        public float? w;

        public RTVector(float x, float y)
        {
            this.x = x;
            this.y = y;
            z = null;
            w = null;
        }

        public RTVector(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            w = null;
        }

        public RTVector(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }
    }
}
