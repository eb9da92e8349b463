// Stand-in for Cuke4Nuke.Framework's step attributes: mark Cucumber step definitions with the regular expression of the step text, and hooks (FeatureRunner reads them).
using System;

namespace Cuke4Nuke.Framework
{
    // The regular expression a step's text must match.
    public abstract class StepAttribute : Attribute
    {
        public readonly string pattern;

        protected StepAttribute(string regex)
        {
            pattern = regex;
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class GivenAttribute : StepAttribute
    {
        public GivenAttribute(string regex) : base(regex)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class WhenAttribute : StepAttribute
    {
        public WhenAttribute(string regex) : base(regex)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ThenAttribute : StepAttribute
    {
        public ThenAttribute(string regex) : base(regex)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class BeforeAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class AfterAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class PendingAttribute : Attribute
    {
    }
}
