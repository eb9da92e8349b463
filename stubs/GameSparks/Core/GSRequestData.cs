// Stand-in for GameSparks.Core.GSRequestData: the data a request sends.
namespace GameSparks.Core
{
    public class GSRequestData : GSData
    {
        public GSRequestData AddString(string paramName, string value)
        {
            data[paramName] = value;
            return this;
        }

        public GSRequestData AddNumber(string paramName, long value)
        {
            data[paramName] = value;
            return this;
        }
    }
}
