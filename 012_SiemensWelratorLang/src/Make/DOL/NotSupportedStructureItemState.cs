namespace Siemens.Welrator.Lang.Make.DOL
{
    using System;
    using Siemens.Welrator.Lang.IPI.DOLExternal;

    // describes items which are not supported as structure items and for which consequently no state is defined
    class NotSupportedStructureItemState :  IStructureItemState
    {
        bool IStructureItemState.IsConsistentAndCompiled()
        {
            // Both members throw, so callers must not ask for a state on unsupported items.
            throw new InvalidOperationException("Support is given only for DataBlock, UserDataType, Tag and SDT");
        }

        bool IStructureItemState.IsFeatureEnabled => throw new NotSupportedException("This property is not supported anymore");
    }
}
