using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.BlockHandling.DOLExternal
{
    /// <summary>
    /// Each member except None is one bit, so several changes combine in one value; None is zero
    /// and sets no bit.
    /// </summary>
    [PublicUse]
    [Flags]
    public enum ChangeState
    {
        None               = 0,
        UpToDate           = 1 << 0,
        Binary             = 1 << 1,
        TypeInfo           = 1 << 2,
        Binding            = 1 << 3,
        PayloadAttributes  = 1 << 4,
        DataBags           = 1 << 5,
        Source             = 1 << 6,
        Comments           = 1 << 7,
    }
}
