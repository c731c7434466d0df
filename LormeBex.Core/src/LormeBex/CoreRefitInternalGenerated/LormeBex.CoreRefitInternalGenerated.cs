/*
 * Declares a marker attribute with two public flag fields, hidden from editor completion and from
 * code coverage, and turns off the warnings for missing XML docs, hidden inherited members and
 * unneeded using directives.
 */
#pragma warning disable CS1591
#pragma warning disable CS0108
#pragma warning disable CS8019

namespace LormeBex.CoreRefitInternalGenerated
{
    #nullable enable
    [global::System.Diagnostics.CodeAnalysis.ExcludeFromCodeCoverage]
    [global::System.ComponentModel.EditorBrowsable(global::System.ComponentModel.EditorBrowsableState.Never)]
    [global::System.AttributeUsage (
        global::System.AttributeTargets.Class |
        global::System.AttributeTargets.Struct |
        global::System.AttributeTargets.Enum |
        global::System.AttributeTargets.Constructor |
        global::System.AttributeTargets.Method |
        global::System.AttributeTargets.Property |
        global::System.AttributeTargets.Field |
        global::System.AttributeTargets.Event |
        global::System.AttributeTargets.Interface |
        global::System.AttributeTargets.Delegate)]
    sealed partial class PreserveAttribute : global::System.Attribute
    {
        /// <summary>
        /// Plain fields, set through named arguments such as Preserve(AllMembers = true).
        /// </summary>
        public bool AllMembers;
        public bool Conditional;
    }
}
