using System;

namespace Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block
{
    /// <summary>Marks a parameter of the block interface's checks and repairs that callers must not pass as null.</summary>
    [AttributeUsage(AttributeTargets.Parameter)]
    public sealed class ArgumentNotNullAttribute : Attribute
    {
    }
}
