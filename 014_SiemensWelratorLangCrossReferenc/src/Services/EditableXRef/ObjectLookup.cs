/*
 * Turns a member path typed against a core object into a browsable. It first tries the path as an
 * absolute address and returns the first tag found there. Failing that, it resolves the path
 * through the semantic tree. It then fetches a root tag for Tag and TagSlot declarations, or a
 * block for any other kind, by the declaration's fully qualified name. When the resolved symbol
 * carries structure parts, the member at that relative path inside the tag or block is returned
 * instead of the whole object. Every miss ends in null.
 */
using Siemens.Automation.AutomationServices.DataRecord;
using Siemens.Automation.AutomationServices.PlcBlock;
using Siemens.Automation.AutomationServices.PlcBlock.Legacy;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.DomainServices;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.OpennessInterface.Types;
using Siemens.Welrator.Lang.CrossReference.Services.EditableXRef.Resolver;
using Siemens.Welrator.Lang.CrossReference.Services.FBCStructParsing;
using Siemens.Welrator.Lang.CrossReference.Services.ValueTypeRedirection;
using Siemens.Welrator.Lang.ExternalToolbox;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Declaration;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.TypeInformation;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SymbolLinking;
using Siemens.Welrator.Lang.Toolbox.SPL.Legacy.DomainModel;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.AutomationServices.PlcBlock;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.IecBlock;
using Siemens.Welrator.PlcLanguages.BlockLogic.IecBlock.DataTypeAdapter;
using Siemens.Welrator.PlcLanguages.BlockLogic.Legacy;
using Siemens.Welrator.PlcLanguages.BlockLogic.Legacy.BlockSourceProvider;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Welrator.PlcLanguages.CrossReference.Services;
using Siemens.Welrator.PlcLanguages.CrossReference.Services.LabelXRef;
using Siemens.Welrator.PlcLanguages.CrossReference.Services.MemberPathParsing;
using Siemens.Welrator.PlcLanguages.CrossReference.Services.QuerySources;
using Siemens.Welrator.PlcLanguages.CrossReference.Services.SymbolInfoTranslation;
using Siemens.Welrator.PlcLanguages.CrossReference.Services.Translator;
using Siemens.Welrator.PlcLanguages.CrossReference.XRefBrowsable;
using Siemens.Welrator.PlcLanguages.CrossReference.XRefModels;
using Siemens.Welrator.PlcLanguages.CrossReference.XRefQueryable;
using Siemens.Welrator.PlcLanguages.CrossReference.XRefQueryable.QueryResults;
using Siemens.Welrator.PlcLanguages.DataRecordEditor;
using Siemens.Welrator.PlcLanguages.DataType;
using Siemens.Welrator.PlcLanguages.ProjectModel;
using Siemens.Welrator.PlcLanguages.SwTarget;
using Siemens.Welrator.PlcLanguages.TIADevice;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.FirewallDlcs;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Lang.CrossReference.Services.EditableXRef
{
    internal sealed class ObjectLookup : DlcBase, IObjectLookup
    {
        /// <summary>
        /// Searches for a member path starting at the given object.
        /// </summary>
        /// <param name="target">The object to search in.</param>
        /// <param name="memberPath">The name that should be searched for.</param>
        public IBrowsable LookUp(ICoreObject target, string memberPath)
        {
            //1) istpath
            IBrowsable tagAbsoluteAddress;
            // An address that is valid but has no tag at it does not end the search; the path then
            // goes on to the symbolic lookup.
            if (TryGetTagFromAbsoluteAddress(target, memberPath, out tagAbsoluteAddress))
            {
                return tagAbsoluteAddress;
            }

            //Symbol Lookup
            ISymbolResolution symbolResolution = LookInSemanticTree(memberPath, target);
            // This includes paths the symbolic scanner marks invalid, such as those starting with
            // '%'.
            if (symbolResolution == null)
            {
                return null;
            }

            //Kategorie: Tags
            string memberName = symbolResolution.Declaration.FullyQualifiedName;
            // Tag declarations never fall back to a block search: a failed tag lookup returns null
            // directly.
            if (symbolResolution.Declaration.Kind == DeclarationKind.Tag || symbolResolution.Declaration.Kind == DeclarationKind.TagSlot)
            {
                IBrowsable tagProxy;
                if (TryGetTagByName(target, memberName, symbolResolution, out tagProxy))
                {
                    return tagProxy;
                }
                return null;
            }

            //Kategorie: Blöcke
            IBrowsable block;
            // Every declaration kind other than Tag and TagSlot is tried as a block, with block
            // class 0 passed as the type filter.
            if (TryGetBlockByName(target, memberName, 0, symbolResolution, out block))
            {
                return block;
            }

            return null;
        }

        private ISymbolResolution LookInSemanticTree(string memberPath, ICoreObject target)
        {
            // Strips a leading "_." ignoring case, e.g. "_.Motor.Speed" becomes "Motor.Speed";
            // other paths pass unchanged.
            string cleanedPath = memberPath.StartsWith("_.", StringComparison.InvariantCultureIgnoreCase) ? memberPath.Substring(2) : memberPath;
            // The lookup and its services are built fresh on each call, so the symbol linker and
            // semantic tree that SemanticTreeLookupServices keeps are rebuilt for every LookUp.
            SemanticTreeLookup treeLookup = new SemanticTreeLookup(new SemanticTreeLookupServices(target));
            return treeLookup.Lookup(cleanedPath);
        }

        private bool TryGetBlockByName(ICoreObject target, string name, BlockClass type, ISymbolResolution symbol, out IBrowsable browsable)
        {
            browsable = null;
            // The block service is loaded by DLC id through the target's working context and used
            // through its legacy lookup interface.
            ICoreObject block = ((IBlockLookupLegacy)((IDlc)target.Context).WorkingContext.DlcManager.LoadByDlcId<IBlockService>(DlcIds.Iecpl.BlockLogic.BlockService)).FindBlockByName(target, type, name);

            if (block == null)
            {
                return false;
            }


            // With structure parts the result is the nested member, and an unresolvable member
            // path makes the method return false even though the block exists.
            browsable = IsStructuredAccess(symbol) ? GetMemberFromStructuredObject(symbol, block) : block as IBrowsable;
            return browsable != null;
        }

        private static bool TryGetTagByName(ICoreObject target, string name, ISymbolResolution symbol, out IBrowsable browsable)
        {
            browsable = null;
            // Searches root tags only, by the declaration's full name.
            IBLTag instance = target.GetCommonService<ITagService>().FindRootTagByName(name, target, "", false);
            if (instance == null)
            {
                return false;
            }
            // The tag is reached as an ICoreObject through its service provider; without that
            // service the lookup fails.
            ICoreObject tagAsCoreObject = ServiceProviderHelper.AccessService<ICoreObject>(instance);
            if (tagAsCoreObject == null)
            {
                return false;
            }

            browsable = IsStructuredAccess(symbol) ? GetMemberFromStructuredObject(symbol, tagAsCoreObject) : tagAsCoreObject as IBrowsable;
            return browsable != null;
        }

        private static bool TryGetTagFromAbsoluteAddress(ICoreObject target, string memberPath, out IBrowsable browsable)
        {
            browsable = null;
            // The absolute scanner decides whether the path is an address at all; anything it
            // rejects returns false without loading any service.
            Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Scanner.AbsoluteInfo info = Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion.Framework.Scanner.AbsoluteScanner.Scan(memberPath);
            if (info.IsValid)
            {
                Siemens.Automation.DomainModel.IControllerTarget controllerTarget = target.GetAttributeSet<Siemens.Automation.DomainModel.IControllerTarget>();
                IDlcManager manager = ((IDlc)target.Context).WorkingContext.DlcManager;
                // Builds an address descriptor in the controller's address scope, from the scanned
                // address as written in the automation system view mnemonic.
                IAddressDescriptor descriptor = manager.LoadByDlcId<IAddressService>(DlcIds.Platform.DomainServices.AddressService).GetAddressDescriptor(controllerTarget.AddressScope, "EAMTZTagData", info.GetAddress(Siemens.Automation.DomainModel.Mnemonic.AutomationSystemView));
                // The deep search may return several tags at one address; only the first is used.
                IList<IBrowsable> results = manager.LoadByDlcId<IAddressFinder>(DlcIds.Platform.DomainServices.AddressFinder).FindTagsByAddressDeep(target, descriptor);
                if (results != null && results.Count > 0)
                {
                    browsable = results[0];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Searches for an object using a given path.
        /// </summary>
        private static IBrowsable GetMemberFromStructuredObject(ISymbolResolution symbol, ICoreObject coreBlock)
        {
            // The structure root comes from the object's ICoreObject service, and nested items are
            // resolved relative to it.
            IStructureRoot root = ServiceProviderHelper.AccessService<ICoreObject>(coreBlock).GetService<IStructureRoot>();
            IStructureItem resultItem;
            if (!root.TryResolveRelativeNamePath(symbol.StructureParts, out resultItem))
            {
                return null;
            }
            // The resolved item must itself offer IBrowsable; otherwise the result is null.
            return resultItem.GetService<IBrowsable>();
        }

        private static bool IsStructuredAccess(ISymbolResolution symbol)
        {
            // Null or empty StructureParts means the whole tag or block is wanted.
            return symbol.StructureParts != null && symbol.StructureParts.Any();
        }
    }
}
