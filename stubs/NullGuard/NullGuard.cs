// Stand-in for the NullGuard attributes (the weaver is served by no registry). Attributes only:
// the code already carries the null checks that the weaver would add, so nothing is woven.
using System;

namespace NullGuard
{
    [Flags]
    public enum ValidationFlags
    {
        None = 0,
        Properties = 1,
        Arguments = 2,
        OutValues = 4,
        ReturnValues = 8,
        AllPublic = Properties | Arguments | OutValues | ReturnValues
    }

    [AttributeUsage(AttributeTargets.Assembly | AttributeTargets.Class)]
    public sealed class NullGuardAttribute : Attribute
    {
        public NullGuardAttribute(ValidationFlags flags)
        {
            Flags = flags;
        }

        public ValidationFlags Flags { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.ReturnValue | AttributeTargets.Method)]
    public sealed class AllowNullAttribute : Attribute
    {
    }
}
