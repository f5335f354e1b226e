namespace RensaNor.CodeUtilSharpRefitInternalGenerated
{
    using System;
    using System.Net.Http;

    /// <summary>
    /// This attribute has no behavior of its own. Linkers and trimmers look for it by name to keep
    /// marked members. Its usage list covers nearly every target, so it can mark the nested
    /// generated classes.
    /// </summary>
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.AttributeUsage(global::System.AttributeTargets.Class | global::System.AttributeTargets.Struct | global::System.AttributeTargets.Enum | global::System.AttributeTargets.Constructor | global::System.AttributeTargets.Method | global::System.AttributeTargets.Property | global::System.AttributeTargets.Field | global::System.AttributeTargets.Event | global::System.AttributeTargets.Interface | global::System.AttributeTargets.Delegate)]

    internal sealed class PreserveAttribute : System.Attribute
    {
        // Summary:
        //     Whether to preserve the class and all its methods
        public bool AllMembers;
        // Summary:
        //     Whether to preserve the class and conditionally all its methods
        public bool Conditional;
    }
}
