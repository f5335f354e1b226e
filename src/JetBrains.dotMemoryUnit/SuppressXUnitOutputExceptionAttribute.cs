using System;

namespace JetBrains.dotMemoryUnit
{
    /// <summary>
    /// No need to catch <code>DotMemoryUnitException</code> in xUnit to wrap it into the output
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = false, Inherited = true)]
    public class SuppressXUnitOutputExceptionAttribute : Attribute
    {
    }
}
