/*
 * Turns cross-reference idents into the IBrowsable objects that represent them. The public
 * overloads funnel into GetXRefBrowsable, which first rejects idents without valid cross-reference
 * information, data block idents and, unless asked otherwise, idents whose locations are all
 * hidden. It then dispatches on the ident's interface type. Interface and global accesses first
 * try a variable-index-access browsable and otherwise fall back to GetMemberBrowsableFromIdent.
 * That method resolves the member through id path and index information when the block is
 * protected, and through the ident itself otherwise. A separate overload finds an instruction
 * proxy under a controller's program blocks folder by name.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.CrossReference.Utilities;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using static Siemens.Automation.ObjectFrame.CoreObject;
using static Siemens.Automation.ObjectFrame.GetLinkedObjectsFlags;
using static Siemens.Welrator.PlcLanguages.BlockLogic.IecplUtilities;
using static Siemens.Welrator.PlcLanguages.BlockLogic.InternalUtilities;
using static Siemens.Welrator.PlcLanguages.CrossReference.XRefIndexInformationHelper;
using static Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DlcExtensions;
using static Siemens.Welrator.PlcLanguages.Utilities.Toolbox.QueryExtensions;
using DOLInternalDataBlock = Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IDepDBBlock;
using DOLInternalStructuredTagAccess = Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IStructuredTagAccess;
using DOLInternalLocalConstant = Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.ILocalConstant;
using DOLInternalInstructionInternal = Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IInstructionInternal;
using IWelratorStorageInternal = Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.IWelratorStorageInternal;
using DOLExtLabel = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ILabel;
using DOLExtTypeOperand = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ITypeOperand;
using DOLExtIInterfaceAccess = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IInterfaceAccess;
using DOLExtGlobalAccess = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IGlobalAccess;
using DOLExtSimpleAccess = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.ISimpleAccess;
using IdentFrameworkIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent;
using DOLExtLocalConstant = Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident.ILocalConstant;
using DOLExtConstant = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable.util;

namespace Siemens.Welrator.Lang.CrossReference.Services
{
    internal sealed class XRefBrowsableProvider : AbstractDlc, IXRefBrowsableProvider
    {
        /// <summary>
        /// Returns null for a null input; otherwise it returns one entry per ident, in input order.
        /// Entries can be null, because GetXRefBrowsable returns null for many idents, so callers
        /// must expect null elements.
        /// </summary>
        public IEnumerable<IBrowsable> GetXRefBrowsables(IEnumerable<IdentFrameworkIdent> idents)
        {
            if (idents != null)
            {
                var xrefBrowsableList = new List<IBrowsable>();
                foreach (var ident in idents)
                {
                    xrefBrowsableList.Add(GetXRefBrowsable(ident));
                }
                return xrefBrowsableList;
            }
            return null;
        }

        public IBrowsable GetXRefBrowsable(IdentFrameworkIdent ident)
        {
            // Passing false means that idents whose every location is hidden yield null.
            return GetXRefBrowsable(ident, false);
        }

        public IBrowsable GetXRefBrowsable(IdentFrameworkIdent ident, bool resolveIdentsWithHiddenLocations)
        {
            // Null idents and idents failing the validation helper yield null before any type test
            // runs.
            if (ident == null || !XRefIdentValidationHelper.HasValidXRefInformation(ident))
            {
                return null;
            }

            IBrowsable xrefBrowsable = null;

            if (ident is DOLInternalDataBlock)
            {
                // There is no browsable for unused data blocks
                return null;
            }

            // All returns true on an empty sequence, so an ident with no locations also yields
            // null unless resolveIdentsWithHiddenLocations is set.
            if (!resolveIdentsWithHiddenLocations && ident.Locations.All(xRefLoc => xRefLoc.Hidden))
            {
                return null;
            }

            // The type tests run in order and the first match wins, so an ident implementing
            // several of these interfaces takes the earliest branch. An ident matching none of
            // them leaves xrefBrowsable null.
            if (ident is DOLInternalStructuredTagAccess)
            {
                xrefBrowsable = (GetTagMemberBrowsable(ident as DOLInternalStructuredTagAccess));
            }
            else if (ident is DOLExtSimpleAccess)
            {
                xrefBrowsable = ((ident as DOLExtSimpleAccess).TagRef as IBrowsable);
            }
            else if (ident is DOLInternalLocalConstant)
            {
                // Unlike the other constant branch, an internal local constant resolves through
                // its member's IBrowsable service rather than through TagRef.
                xrefBrowsable = (ident as DOLInternalLocalConstant).GetMember().GetService<IBrowsable>();
            }
            else if (ident is DOLExtConstant)
            {
                xrefBrowsable = ((ident as DOLExtConstant).TagRef as IBrowsable);
            }
            else if (ident is DOLExtIInterfaceAccess)
            {
                xrefBrowsable = (GetInterfaceAccessBrowsable((DOLExtIInterfaceAccess)ident));
            }
            else if (ident is DOLExtGlobalAccess)
            {
                xrefBrowsable = (GetGlobalAccessBrowsable((DOLExtGlobalAccess)ident));
            }
            else if (ident is DOLExtTypeOperand)
            {
                // The as-casts yield null when the referenced object does not implement
                // IBrowsable, and that null is returned.
                xrefBrowsable = ((ident as DOLExtTypeOperand).GetBlock() as IBrowsable);
            }
            else if (ident is DOLExtLabel)
            {
                // Each call creates a new LabelXRefBrowsable from the ident manager's context
                // object and the ident's RefId.
                xrefBrowsable = new LabelXRefBrowsable(ident.IdentManager.ExternalContext.ContextObject, ident.RefId);
            }
            else if (ident is DOLInternalInstructionInternal)
            {
                xrefBrowsable = (ident as DOLInternalInstructionInternal).GetLinkedLibraryProxy() as IBrowsable;
            }
            return xrefBrowsable;
        }

        /// <summary>
        /// Returns null for a null controller or when IsIECPLDisabled holds for it. Otherwise it
        /// scans only the direct children of the program blocks folder that have the instruction
        /// proxy type.
        /// </summary>
        public IBrowsable GetXRefBrowsable(ICoreObject controllerTarget, System.Guid typeGuid, System.Guid versionGuid)
        {
            if (controllerTarget == null)
            {
                return null;
            }

            if (IsIECPLDisabled(controllerTarget))
            {
                return null;
            }

            var type = controllerTarget.Context.Meta.GetObjectType(IECPLInstructionProxyData.TypeId);
            // The using block disposes the linked-object collection, including when the loop
            // returns early.
            using (var instructions = controllerTarget.GetProgramBlocksFolder().GetLinkedObjects(CoreObject.Children, type, FirstLevel | AllObjects))
            {
                foreach (ICoreObject instruction in instructions)
                {
                    // Guid.ToString gives the hyphenated lowercase form, and the comparison
                    // ignores case, so a name in uppercase hex also matches. The first match is
                    // returned.
                    if (instruction.GetName().Equals(versionGuid.ToString(), System.StringComparison.InvariantCultureIgnoreCase))
                    {
                        return instruction.GetService<IBrowsable>();
                    }
                }
            }

            return null;
        }

        private static IBrowsable GetInterfaceAccessBrowsable(DOLExtIInterfaceAccess interfaceAccessIdent)
        {
            XRefIndexInformation indexInfo = GetXRefIndexInformation(interfaceAccessIdent, 0);
            // The block passed on is the context object of the ident's manager, while the
            // global-access path takes its block from GetBlock instead.
            var coreBlock = ((IdentFrameworkIdent)interfaceAccessIdent).IdentManager.ExternalContext.ContextObject;
            var xRefBrowsable = UnifiedMemberAccessXRefBrowsable.CreateXRefBrowsableIfVariableIndexAccess(coreBlock, new ArrayOfUInt(interfaceAccessIdent.IdPath), indexInfo, false);
            // When CreateXRefBrowsableIfVariableIndexAccess returns null, the browsable comes from
            // the ident's member instead.
            return xRefBrowsable ?? GetMemberBrowsableFromIdent(interfaceAccessIdent, coreBlock);
        }

        private static IBrowsable GetGlobalAccessBrowsable(DOLExtGlobalAccess globalAccessIdent)
        {
            XRefIndexInformation indexInfo = GetXRefIndexInformation(globalAccessIdent, 1);
            var coreBlock = globalAccessIdent.GetBlock();
            var xRefBrowsable = UnifiedMemberAccessXRefBrowsable.CreateXRefBrowsableIfVariableIndexAccess(coreBlock, new ArrayOfUInt(globalAccessIdent.IdPath), indexInfo, false);
            return xRefBrowsable ?? GetMemberBrowsableFromIdent(globalAccessIdent, coreBlock);
        }

        private static IBrowsable GetTagMemberBrowsable(DOLInternalStructuredTagAccess structuredTagAccessIdent)
        {
            var controllerTag = structuredTagAccessIdent.TagRef;
            var idPath = structuredTagAccessIdent.IdPath;

            // Any set bit of UserContextInvolved in the ident state means no browsable is
            // produced.
            if ((structuredTagAccessIdent.IdentState & IdentStates.UserContextInvolved) > 0)
            {
                return null;
            }

            // Index information comes from the ident's index array, so the ident must also
            // implement IWelratorStorageInternal, or the cast throws InvalidCastException.
            var indexInfo = new XRefIndexInformation(((IWelratorStorageInternal)structuredTagAccessIdent).GetIndexArray());
            return XRefBrowsableUtil.GetTagMemberBrowsable(controllerTag, new ArrayOfUInt(idPath), indexInfo);
        }

        internal static IBrowsable GetMemberBrowsableFromIdent(ISimaticStorage welratorStorageIdent, ICoreObject coreBlock)
        {
            IMember member;
            var iecplObject = IecplUtilities.GetIECPLObject(coreBlock);
            // The block counts as protected when it is read-only, or when its IECPL object is
            // write-protected or is a locked instance of a library user type. Without an IECPL
            // object, only IsReadOnly decides.
            bool isObjectWriteProtected = coreBlock.IsReadOnly || (iecplObject != null && (iecplObject.IsWriteProtected || iecplObject.IsLockedInstanceOfLibraryUserType));
            if (isObjectWriteProtected)
            {
                // For a protected block, the member is looked up in the block interface by id path
                // and index information rather than taken from the ident.
                var idPath = new ArrayOfUInt(welratorStorageIdent.IdPath);
                var indexInfo = new XRefIndexInformation(((IWelratorStorageInternal)welratorStorageIdent).GetIndexArray());
                member = BrowsableHelper.GetInterfaceMember(coreBlock, idPath, indexInfo);
            }
            else
            {
                member = welratorStorageIdent.GetMember();
            }

            return member.GetService<IBrowsable>();
        }
    }
}
