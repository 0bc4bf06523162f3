using System;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Enums
{
    /// <summary>
    /// Counting direction used when adjusting a counter.
    /// </summary>
    public enum BinaryCounter
    {
        Increment = 0,
        Decrement = 1
    }

    public enum IdentPersistence
    {
        Undefined = 0,
        Persistent = 1,
        Temporary = 2
    }

    public enum LookUpKind
    {
        Name = 0,
        Id = 1
    }

    public enum ModifierCheck
    {
        ValidModifier = 0,
        InvalidModifier = 1,
        IsNoModifier = 2,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        Correct = 3,
        OK = 4,
    }

    /// <summary>
    /// Flags enum, so values can be combined; TypeIsNotSet is 0 and means no bit is set.
    /// </summary>
    [Flags]
    public enum TypeOfSymbolInformation
    {
        TypeIsNotSet = 0,
        NoSymbolInformation = 1,
        SymbolInformationRequested = 2,
        SymbolInformationPathRequested = 4,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        None = TypeIsNotSet,
    }
}
