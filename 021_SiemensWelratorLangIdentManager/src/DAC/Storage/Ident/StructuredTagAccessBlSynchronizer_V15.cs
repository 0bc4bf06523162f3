/*
 * Detects changes between two structured-tag-access idents on top of the simple-access comparison.
 * It adds a flag when the referenced type ident id differs. One shared Instance is exposed and the
 * constructor is protected. When anything has changed and the new ident's software type looks
 * unresolved, the true-state link is also marked dirty.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage.Ident;

internal class StructuredTagAccessBlSynchronizer_V15 : SimpleAccessBlSynchronizer_V15
{
    public static readonly StructuredTagAccessBlSynchronizer_V15 Instance = new();

    protected StructuredTagAccessBlSynchronizer_V15()
    {
    }

    public override IdentAttributes DetermineIdentChanges(IIdent newIdent, IIdent oldIdent)
    {
        var identAttributes = base.DetermineIdentChanges(newIdent, oldIdent);

        // Both idents must carry TempStructuredTagAccessData, or the casts throw.
        var newData = (TempStructuredTagAccessData)((IIdentPrivate)newIdent).IdentData;
        var oldData = (TempStructuredTagAccessData)((IIdentPrivate)oldIdent).IdentData;
        if (oldData.TypeIdentRefId != newData.TypeIdentRefId)
        {
            identAttributes.SetDirty(StructuredTagAttributes.TypeIdentRefIdChanged);
        }

        // The type counts as unresolved only when all three conditions hold: TypeClass.Invalid,
        // Rid 0, and a null or empty name. For example, Rid 0 with a non-empty name is not
        // unresolved.
        bool isUnresolvedSwType = newData.SwType.TypeClass == TypeClass.Invalid &&
                                  newData.SwType.Rid == 0 &&
                                  String.IsNullOrEmpty(newData.SwType.Name);
        // The test runs on the combined set, including the TypeIdentRefId flag set just above, so
        // a changed reference alone is enough to trigger it.
        if (identAttributes.HasFlag(WelratorStorageAttributes.AnyAttributeChanged) && isUnresolvedSwType)
        {
            identAttributes.SetDirty(OperandAttributes.TrueStateLinkChanged);
        }

        return identAttributes;
    }
}
