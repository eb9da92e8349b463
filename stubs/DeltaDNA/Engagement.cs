// Stand-in for DeltaDNA.Engagement: a decision point with parameters.
using System.Collections.Generic;

namespace DeltaDNA
{
    /// <summary>
    /// AddParam's values are stored but never read here; DeltaDNA sends them with the engagement
    /// request.
    /// </summary>
    public class Engagement
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public Engagement(string decisionPoint)
        {
            DecisionPoint = decisionPoint;
        }

        public string DecisionPoint { get; private set; }

        public Engagement AddParam(string key, object value)
        {
            parameters[key] = value;
            return this;
        }
    }
}
