// Stand-in for Cuke4Nuke.Framework's step attributes: mark Cucumber step definitions with the regular expression of the step text, and hooks.
using System;

namespace Cuke4Nuke.Framework
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class GivenAttribute : Attribute
    {
        public GivenAttribute(string regex)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class WhenAttribute : Attribute
    {
        public WhenAttribute(string regex)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class ThenAttribute : Attribute
    {
        public ThenAttribute(string regex)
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
