/*
 * Declares an internal SupportedOSPlatformAttribute that may be repeated on most kinds of members
 * and is not inherited; its constructor ignores the platform name, and Conditional("NEVER") drops
 * each usage unless a NEVER symbol is defined where it is applied.
 */
using System;

#nullable enable

namespace System.Runtime.Versioning
{
    [System.Diagnostics.Conditional("NEVER")]
    [AttributeUsage(
        AttributeTargets.Assembly
        | AttributeTargets.Module
        | AttributeTargets.Class
        | AttributeTargets.Constructor
        | AttributeTargets.Enum
        | AttributeTargets.Event
        | AttributeTargets.Field
        | AttributeTargets.Interface
        | AttributeTargets.Method
        | AttributeTargets.Property
        | AttributeTargets.Struct, AllowMultiple = true, Inherited = false)]
    internal sealed class SupportedOSPlatformAttribute : Attribute
    {
        public SupportedOSPlatformAttribute(string platformName) { }
    }
}
#nullable restore
