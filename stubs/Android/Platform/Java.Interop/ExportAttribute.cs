// Stands in for Java.Interop.ExportAttribute: marks a method exported to Java (here: callable through
// StandIn.Phone.CallJavascriptInterface).
using System;

namespace Java.Interop
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor)]
    public sealed class ExportAttribute : Attribute
    {
        public ExportAttribute()
        {
        }

        public ExportAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
