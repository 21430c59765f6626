// Stand-in for Android.Runtime.GeneratedEnumAttribute: marks a parameter whose type is a bound Java enum.
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}
