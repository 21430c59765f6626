// Stand-in for Xamarin.Android's GeneratedEnumAttribute: marks a parameter whose enum the binding generated.
using System;

namespace Android.Runtime
{
    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.ReturnValue)]
    public sealed class GeneratedEnumAttribute : Attribute
    {
    }
}
