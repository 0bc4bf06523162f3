using System;

namespace Siemens.Welrator.Lang.OOC
{
    /// <summary>
    /// Marks a property of a block's business logic as a block property of a kind.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Method, AllowMultiple = false)]
    public sealed class BlockPropertyAttribute : Attribute
    {
        public BlockPropertyAttribute(BlockPropertyKind kind)
        {
            Kind = kind;
        }

        public BlockPropertyKind Kind { get; }
    }
}
