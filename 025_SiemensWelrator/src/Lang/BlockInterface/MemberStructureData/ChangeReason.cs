using System;

namespace Siemens.Welrator.Lang.BlockInterface.MemberStructureData
{
    /// <summary>
    /// One bit per changed member property, combinable. Everything is 0x3F.
    /// </summary>
    [Flags]
    public enum ChangeReason : ushort
    {
        None = 0,
        Name = 1 << 0,
        Type = 1 << 1,
        HmiAccessible = 1 << 2,
        HmiVisible = 1 << 3,
        HmiReadonly = 1 << 4,
        Comment = 1 << 5,
        Everything = Name | Type | HmiAccessible | HmiVisible | HmiReadonly | Comment,
        // Members the callers name that this copy lacked. The unified view's change translation starts from Unknown
        // (no reason yet) and gives a type data change as TypeData (the member's type).
        HasChildren = 64,
        Offset = 128,
        TypeData = Type,
        Unknown = None,
        // A start value change: a bit of its own, apart from the Type bit the browsable containers test.
        Value = 256,
    }
}
