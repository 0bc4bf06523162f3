using System;
using System.Collections.Generic;
using System.Linq;
using PlcLanguages = Siemens.Welrator.PlcLanguages.Public;
using BlockInterface = Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using DOLSharedData = Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.DomainObjects;
using IdentManager = Siemens.Welrator.Lang.IdentManager;
using DOLIdent = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using ModelIdent = Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using IUnknownIdentWrapper = global::Siemens.Welrator.Safety.Interface.Common.Idents.IUnknownIdentWrapper;

namespace Siemens.Welrator.Safety.Core
{
    /// <summary>
    /// Collects the Failsafe named value types used in a Failsafe block.
    /// </summary>
	public class FBlocksNvtCollector : IFBlocksNvtCollector
	{
        private readonly IFBlock m_FBlock;

        /// <summary>
        /// Initializes a new instance of the <see cref="FBlocksNvtCollector"/> class.
        /// </summary>
        /// <param name="fBlock">The failsafe block with context to check.</param>
        public FBlocksNvtCollector(IFBlock fBlock)
        {
            m_FBlock = fBlock ?? throw new ArgumentNullException(nameof(fBlock));
        }

        /// <summary>
        /// Determines if the Failsafe block, is a CodeBlock containing
        /// a valid Failsafe named value type (NVT).
        /// </summary>
        /// <returns> True if a valid Failsafe named value type (NVT) has been detected; False otherwise.</returns>
        public bool IsNvtInFBlock()
        {
            // The ident manager is registered per call and disposed on leaving the block, so every
            // lookup that needs it must finish inside this using scope.
            using (IFailsafeIdentManager localIdentManager = m_FBlock.RegisterIdentManager(false))
            {
                // The checks short-circuit from cheapest local ident scans to interface and
                // global-access walks, so the first hit skips the rest; the result does not depend
                // on the order.
                return GetLocallyUsedNamedValues(localIdentManager).Any()
                       || GetLocallyUsedNamedValueTypes(localIdentManager).Any()
                       || AreCalledBlocksWithNvtInterfaceParams()
                       || AreTransitiveNvtsFromBlockInterface()
                       || AreDirectlyUsedNvtsViaGlobalAccess(localIdentManager);
            }
        }

        /// <summary>
        /// Gets all used Failsafe named value types (NVTs) found in the Failsafe block context including NamedValues in code, 
        /// NamedValueTypes in the interface of called blocks and directly used NVTs via global access.
        /// </summary>
        /// <returns> A list of all valid Failsafe NVTs found in the Failsafe block.</returns>
        public IList<FailsafeNvtData> GetAllUsedNvts()
        {
            // Entries are appended without de-duplication, so the same type can appear several
            // times when it is reached by more than one path.
            IList<FailsafeNvtData> ret = new List<FailsafeNvtData>();
            using (IFailsafeIdentManager localIdentManager = m_FBlock.RegisterIdentManager(false))
            {
                ret.AddRange(GetLocallyUsedNamedValues(localIdentManager));
                ret.AddRange(GetLocallyUsedNamedValueTypes(localIdentManager));
                // The same generic scan serves both global and interface access; only the ident
                // type and wrapper type differ.
                ret.AddRange(GetIdentsByType<IGlobalAccessWrapper>(typeof(DOLIdent.IGlobalAccess), localIdentManager));
                ret.AddRange(GetIdentsByType<IInterfaceAccessWrapper>(typeof(DOLIdent.IInterfaceAccess), localIdentManager));
            }
            return ret;
        }

        /// <summary>
        /// Finds and returns all used Failsafe NamedValues of the code blocks context.
        /// </summary>
        /// <param name="failsafeIdentManager"> An instance to search for all idents and there usages.</param>
        /// <returns> Returns all used Failsafe NamedValues of the code blocks context.</returns>
        private IEnumerable<FailsafeNvtData> GetLocallyUsedNamedValues(IFailsafeIdentManager failsafeIdentManager)
        {
            // Only constants whose underlying ident is a named value contribute; other constants
            // are skipped by the pattern check below.
            var idents = failsafeIdentManager.GetIdentsByType(typeof(DOLIdent.IConstant), true).OfType<IConstantWrapper>();

            foreach (var ident in idents)
            {
                if (!(ident.IecplIdent is DOLIdent.INamedValueIdent namedValueIdent))
                    continue;

                // A named value ident can exist without a resolved named value; those are left out
                // rather than yielding data with a null value.
                if (namedValueIdent.GetNamedValue() != null)
                {
                    yield return new FailsafeNvtData(namedValueIdent.GetNamedValue(), m_FBlock);
                }
            }
        }

        /// <summary>
        /// Finds and returns all used Fail Safe NamedValueType members of the code blocks context.
        /// </summary>
        /// <param name="failsafeIdentManager"> An instance to search for all idents and there usages.</param>
        /// <returns> Returns all used Fail Safe NamedValueType members of the code blocks context.</returns>
        private IEnumerable<FailsafeNvtData> GetLocallyUsedNamedValueTypes(IFailsafeIdentManager failsafeIdentManager)
        {
            // Idents are filtered by the named value type ident type but surface as unknown-ident
            // wrappers, hence the OfType on that wrapper.
            var idents = failsafeIdentManager.GetIdentsByType(typeof(DOLIdent.INamedValueTypeIdent), true).OfType<IUnknownIdentWrapper>();
            foreach (var ident in idents)
            {
                if (!(ident.IecplIdent is DOLIdent.INamedValueTypeIdent namedValueTypeIdent))
                    continue;

                if (namedValueTypeIdent.GetNamedValueType() != null)
                {
                    yield return new FailsafeNvtData(namedValueTypeIdent.GetNamedValueType(), m_FBlock);
                }
            }
        }
        
        /// <summary>
        /// Gets all directly used Failsafe named value type instances.
        /// </summary>
        /// <param name="failsafeIdentManager"> An instance to search for all members and there usages.</param>
        /// <returns> All Failsafe NamedValueType globalAccesses with the found NamedValueTypes.</returns>
        private IEnumerable<FailsafeNvtData> GetIdentsByType<T>(Type identType, IFailsafeIdentManager failsafeIdentManager)
            where T : IIdentWrapper
        {
            // The filter dereferences Member directly, so every wrapper returned here is expected
            // to carry a member.
            var usedFailsafeValues = failsafeIdentManager.GetIdentsByType(identType, true)
                                                         .OfType<T>()
                                                         .Where(identWrapper => identWrapper.Member.IsNvt);

            foreach (var globalAccess in usedFailsafeValues)
            {
                var identWrapper = (IIdentWrapper)globalAccess;
                var namedValueType = identWrapper.Member?.TypeData?.TryGetNamedValueType();

                // A hit needs both a resolvable named value type and a string value on the member;
                // either missing drops the ident silently.
                if (namedValueType != null && identWrapper.Member.TryGetValue<string>(out var name))
                {
                    yield return new FailsafeNvtData(namedValueType, name, m_FBlock);
                }
            }
        }

        /// <summary>
        /// Determines if the FBlock interface uses directly or transitive NVTs.
        /// </summary>
        /// <returns> True if one input or output parameter of the FBlock interface uses an NVT; False otherwise.</returns>
        private bool AreTransitiveNvtsFromBlockInterface()
        {
            // Checks all interface members, not just parameter sections, and also counts types
            // that reference a named value type indirectly.
            return m_FBlock.BlockInterface.AllMembers.Any(dataMember => (dataMember.TypeData != null) && dataMember.TypeData.ReferencesNamedValueType);
        }

        /// <summary>
        /// Value type class (e.g. TIME, UDINT, ...) members declared in the block interface or ref in guard use macro calls 
        /// may create NamedValue's. These will be global accessed directly via NamedValue.
        /// To find these usages the DOM has to be accessed recursively to evaluate the TypeData of the ValueMembers.
        /// </summary>
        /// <param name="failsafeIdentManager"> An instance to search for all members and there usages.</param>
        /// <returns> True if a directly used Failsafe NamedValueType instances was found; false otherwise.</returns>
        private bool AreDirectlyUsedNvtsViaGlobalAccess(IFailsafeIdentManager failsafeIdentManager)
        {
            // The plugin has to find out if a a directly used Named value type instance is present in the FBlock.
            // To get there it may use the idents of the FBlock and filter them by GlobalAccess.
            var globalMemberAccess = failsafeIdentManager.IdentManager.GetIdentsByType(typeof(DOLIdent.IGlobalAccess), true)
                .OfType<DOLIdent.IGlobalAccess>();
            foreach (var access in globalMemberAccess)
            {
                // The idents of a block are all stores inside the DOMobjects.
                // To find out if a NamedValue has been used we need its name.
                // In this case the name of the declaration is enough, so we need to use welrator storage.
                // After we have the member from the interface with its TypeData we can test if it uses an NVT directly.
                if (access.GetBlockBL() != null)
                {
                    // This is a direct cast, so any global access that is not also welrator
                    // storage throws InvalidCastException.
                    var member = ((DOLIdent.ISimaticStorage)access).GetMember();
                    if (member?.TypeData != null)
                    {
                        // An array with a variable bound counts as NVT usage even when its element
                        // type does not reference one.
                        if (member.TypeData.ReferencesNamedValueType || IsArrayUsage(member))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines if the Failsafe block have a called block that is using a Failsafe NamedValueType
        /// on the InOut, Return or Input/Output signature.
        /// </summary>
        /// <returns> True if a called block has been found, that is using a Failsafe NamedValueType
        /// on the InOut, Return or Input/Output signature; False otherwise.</returns>
        private bool AreCalledBlocksWithNvtInterfaceParams()
        {
            // Only plain-source code blocks are inspected for calls; any other block kind reports
            // no called-block NVTs.
            if (!(m_FBlock.FBlockExtension is IFPlainSourceBlock) || !(m_FBlock is IFCodeBlock codeBlock))
            {
                return false;
            }

            var codeBlockReferences = codeBlock.UsedReferences(BlockReferenceType.CALL);

            foreach (var blockReference in GetAllCalledCodeBlocks(codeBlockReferences))
            {
                // Static, temp and constant sections are ignored; only the call signature sections
                // matter for the callee.
                var invalidNvtsMembersInterfaceDeclaration = blockReference.Block.BlockInterface.Children
                    .Where(t => IsSectionInputOutputInOutOrReturn(t.Section))
                    .Where(m => m.TypeData != null && m.TypeData.ReferencesNamedValueType);
                if (invalidNvtsMembersInterfaceDeclaration.Any())
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Find out if the interface declaration "section" is Input, Output, InOut or Return.
        /// </summary>
        /// <param name="s"> An parameter declaration section container of a block interface.</param>
        /// <returns> true, if the declaration section is Inout, Input, Output or Return; Otherwise false. </returns>
        private static bool IsSectionInputOutputInOutOrReturn(Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section s)
        {
            return s == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Input || s == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Output || s == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.InOut ||
                   s == Siemens.Welrator.Lang.BlockInterface.DOLExternal.Section.Return;
        }

        /// <summary>
        /// Find all called FBlocks and there IBlockExtension Interface.
        /// </summary>
        /// <param name="fBlockReferences"> An instance container of all references, calls and macro calls. </param>
        /// <returns> An enumerator of all called plain code blocks; Otherwise an enumerator of "null" values.</returns>
        private IEnumerable<IFPlainBlock> GetAllCalledCodeBlocks(IFBlockReferences fBlockReferences)
        {
            // Distinct stops a block called several times from being checked repeatedly. If a
            // callee has no plain-block extension it yields null, and the caller then dereferences
            // Block on it.
            return fBlockReferences.Select((t) => t.Ident).OfType<ICalledInstanceInfo>()
                .Select(t => t.CalledCodeBlock.GetFBlockExtension<IFPlainBlock>())
                .Distinct();
        }

        /// <summary>
        /// Determines if a value is used in the code blocks context via a dynamic array.
        /// </summary>
        /// <param name="member">The array type member that shall get evaluated.</param>
        /// <returns> True if Failsafe NamedValueType in combination with a code block context has been detected; False otherwise.</returns>
        private bool IsArrayUsage(Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember member)
        {
            if (member.TypeData.IsArray)
            {
                // A dimension counts when either bound is a named value, so numeric or constant bounds never match
                // here.
                return member.TypeData.ArrayDimensions.Any(t =>
                    t.UpperBoundary.Kind == BlockInterface.BoundaryKind.NamedValue ||
                    t.LowerBoundary.Kind == BlockInterface.BoundaryKind.NamedValue);
            }

            return false;
        }
    }
}
