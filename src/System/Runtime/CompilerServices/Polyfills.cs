/*
 * Defines the attribute types that C# nullable reference annotations are recorded with, so code
 * built under #nullable enable can use them where the framework does not already supply them.
 */
using System;

#pragma warning disable IDE1006 // Naming Styles
#pragma warning disable CA1050 // Declare types in namespaces
#nullable enable

namespace System.Runtime.CompilerServices
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field |
                    AttributeTargets.Event | AttributeTargets.Parameter | AttributeTargets.ReturnValue |
                    AttributeTargets.GenericParameter, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        /// <summary>
        /// Holds one flag per type position; the single-byte constructor wraps its value in a
        /// one-element array.
        /// </summary>
        public readonly byte[] NullableFlags;

        public NullableAttribute(byte b)
        {
            NullableFlags = new[] { b };
        }

        public NullableAttribute(byte[] b)
        {
            // Keeps a reference to the caller's array rather than copying it.
            NullableFlags = b;
        }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Method |
                    AttributeTargets.Interface | AttributeTargets.Delegate, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        /// <summary>
        /// The default nullable state applied to members inside the annotated type, method,
        /// interface or delegate.
        /// </summary>
        public readonly byte Flag;

        public NullableContextAttribute(byte b) => Flag = b;
    }
}

namespace Microsoft.CodeAnalysis
{
    /// <summary>
    /// Indicates that the specified type is embedded directly into the containing assembly.
    /// </summary>
    internal sealed class EmbeddedAttribute : Attribute
    {
    }
}
