// Stand-in for the maker's CoveNative library: marks a property that a data-info binder leaves out.
using System;

namespace CoveNative.Util.DataInfoBinder.Attributes
{
    [AttributeUsage(AttributeTargets.Property)]
    public sealed class NotDataInfoBindableAttribute : Attribute
    {
    }
}
