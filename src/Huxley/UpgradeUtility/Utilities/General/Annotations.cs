using System;

namespace VALNEVIK.Huxley.Utilities.General
{
    // Nullness annotations in the form of JetBrains.Annotations, for the files that mark members
    // without importing that namespace. They only document; nothing checks them.

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.Method | AttributeTargets.ReturnValue)]
    public sealed class NotNullAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Parameter | AttributeTargets.Method | AttributeTargets.ReturnValue)]
    public sealed class CanBeNullAttribute : Attribute
    {
    }
}
