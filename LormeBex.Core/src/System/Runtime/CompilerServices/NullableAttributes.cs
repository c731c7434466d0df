/*
 * Declares two internal attributes that carry nullability bytes. NullableAttribute holds an array
 * and NullableContextAttribute holds a single byte. Neither attribute may be repeated or inherited
 * on a target.
 */
#pragma warning disable

namespace System.Runtime.CompilerServices
{
    [System.AttributeUsage(
            AttributeTargets.Class |
            AttributeTargets.Event |
            AttributeTargets.Field |
            AttributeTargets.GenericParameter |
            AttributeTargets.Parameter |
            AttributeTargets.Property |
            AttributeTargets.ReturnValue,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        /// <summary>
        /// The single-byte constructor wraps its value in a one-element array; for example, new
        /// NullableAttribute(1) stores { 1 }.
        /// </summary>
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte a)
        {
            NullableFlags = new[] { a };
        }

        public NullableAttribute(byte[] a)
        {
            // Stores the caller's array itself rather than a copy, so later changes to that array
            // show through here.
            NullableFlags = a;
        }
    }

    [System.AttributeUsage(
            AttributeTargets.Class |
            AttributeTargets.Delegate |
            AttributeTargets.Interface |
            AttributeTargets.Method |
            AttributeTargets.Struct,
        AllowMultiple = false,
        Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        public readonly byte Flag;
        public NullableContextAttribute(byte a)
        {
            Flag = a;
        }
    }
}
