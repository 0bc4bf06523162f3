/*
 * Translates interface usages of external blocks, and references to constants, into calls on the
 * IXRefAccess service loaded from the declaration's DlcManager. Usage-based methods build
 * XRefSourceParams from the declaring block, the usage's member id and a CrossRefLocation. That
 * location's access kind depends on whether the external type is a multi-FB and on the usage's
 * section. Id-based methods first resolve refId through an ident manager opened for the
 * declaration and act only on local or global constants. A refresh removes the old external
 * block's entry and then creates one for the current external block.
 */
namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.CrossReference.DOLExternal;
    using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
    using Siemens.Welrator.Lang.Model.Idents;
    using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
    using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

    internal static class XRefUtilities
    {
        public static void CreateXRefEntry(IDeclaration decl, Usage u)
        {
            // The IsCreateSysLibActive and empty-name checks apply only to this creation path, not
            // to remove or refresh.
            if (BlockInterfaceContext.IsCreateSysLibActive || u.Name.IsEmpty())
            {
                return; // no execution of this function if SysLib is created
            }

            IXRefAccess access = GetXRefAccess(decl);
            // Array DBs record the external type against the whole block rather than against a
            // member.
            if (decl.BlockTypeFamily == Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block.BlockTypeFamily.ArrayDb)
            {
                ICoreObject externalType = u.ExternalType.Block;
                access.CreateXRefEntryForArrayDB(decl.CoreObject, externalType);
            }
            else
            {
                var source = CreateSource(decl.CoreObject, u);
                access.CreateEntryForExternalType(source, u.ExternalType.Block);
            }
        }

        public static void RemoveXRefEntry(IDeclaration decl, Usage u, ICoreObject externalBlock = null)
        {
            IXRefAccess access = GetXRefAccess(decl);
            var source = CreateSource(decl.CoreObject, u);
            // An explicit externalBlock takes precedence over the usage's current external type,
            // so an entry for a block the usage no longer refers to can still be removed.
            access.RemoveEntryForExternalType(source, externalBlock ?? u.ExternalType.Block);
        }

        public static void RefreshXRefEntry(IDeclaration decl, Usage u, ICoreObject oldExternalBlock)
        {
            IXRefAccess access = GetXRefAccess(decl);
            var source = CreateSource(decl.CoreObject, u);
            // Both calls share one source, so the old entry is removed and the new one written at
            // the same member location. Neither the IsCreateSysLibActive check nor the empty-name
            // check applies here.
            access.RemoveEntryForExternalType(source, oldExternalBlock);
            access.CreateEntryForExternalType(source, u.ExternalType.Block);
        }

        private static XRefSourceParams CreateSource(ICoreObject block, Usage u)
        {
            CrossRefAccessKind accKind = GetXRefAccessKind(u);
            // Only the access kind, the name and the last member id (cast to int) vary; the
            // remaining numeric arguments are always 0.
            var location = new CrossRefLocation(accKind, 0, u.Name, 0, 0, (int)u.MemberID.LastId);
            var source = new XRefSourceParams(block, u.MemberID, location);
            return source;
        }

        public static CrossRefAccessKind GetXRefAccessKind(this Usage u)
        {
            if (!u.ExternalType.IsMultiFB)
            {
                return CrossRefAccessKind.CallBlock;
            }

            // For a multi-FB type, an Input section gives MultiFBInput, and any other section
            // gives MultiFBOutput.
            CrossRefAccessKind kind = u.Section == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input
                                          ? CrossRefAccessKind.MultiFBInput
                                          : CrossRefAccessKind.MultiFBOutput;

            return kind;
        }

        public static void CreateXRefEntry(IDeclaration decl, MemberID usageId, int refId, int uid)
        {
            // The ident manager is disposed when this block ends, after all cross-reference work
            // that needs the resolved ident.
            using (var identManager = decl.RegisterIdentManager())
            {
                var ident = identManager.Get(refId);

                if (ident == null)
                {
                    return; // ignore for erroneous case in PIP blocks
                }

                var location = ident.GetXRefLocation(uid);

                if (ident is ILocalConstant lc) // Call by LID => absRef is LocalConstant
                {
                    IMember target = lc.GetMember();
                    // A local constant whose member cannot be found is skipped without an entry.
                    if (target == null)
                    {
                        return;
                    }

                    IXRefAccess access = GetXRefAccess(decl);
                    var source = new XRefSourceParams(decl.CoreObject, usageId, location);
                    access.CreateEntryForLocalConstant(source, target.MemberID.IdPathArray);
                }
                else if (ident is IGlobalConstant gc) // Call by GID => absRef is GlobalConstant
                {
                    ICoreObject globCntRef = gc.TagRef;
                    IXRefAccess access = GetXRefAccess(decl);
                    var source = new XRefSourceParams(decl.CoreObject, usageId, location);
                    access.CreateEntryForGlobalConstant(source, globCntRef);
                }
            }
        }

        public static void RemoveXRefEntry(IDeclaration decl, MemberID usageId, int refId, int uid)
        {
            using (var identManager = decl.RegisterIdentManager())
            {
                var ident = identManager.Get(refId);

                if (ident == null)
                {
                    return; // ignore for erroneous case in PIP blocks
                }

                var location = ident.GetXRefLocation(uid);

                // Only local and global constants are removed; other ident kinds return without a
                // call, matching the kinds that CreateXRefEntry handles.
                bool isLocal = ident is ILocalConstant;
                if (!isLocal && !(ident is IGlobalConstant))
                {
                    return;
                }

                IXRefAccess access = GetXRefAccess(decl);
                var source = new XRefSourceParams(decl.CoreObject, usageId, location);
                access.RemoveEntryForConstant(source, isLocal);
            }
        }

        private static IXRefAccess GetXRefAccess(this IDeclaration decl)
        {
            // The explicit cast throws InvalidCastException if the loaded object does not
            // implement IXRefAccess.
            return (IXRefAccess)decl.WorkingContext.DlcManager.Load("BlockInterface.XRefAccess");
        }
    }
}
