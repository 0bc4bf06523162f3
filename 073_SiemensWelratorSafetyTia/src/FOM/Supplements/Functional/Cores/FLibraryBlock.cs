/*
 * Extends an F-block that came from a library. GUIDs and the instruction name are passed through
 * from the supplied library block, and instruction objects are built by the factory from the
 * library instruction's proxy service. Source and destination operand types are read lazily: the
 * first type query runs Resolve, which looks up the block's library instruction and caches one
 * type per template position. A position missing from that cache means the instruction has no type
 * of that kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwSystemDiagnosis;
using Siemens.Welrator.Lang.BlockLogic.Blocks;
using Siemens.Welrator.Lang.Condenser.Headers;
using Siemens.Welrator.Lang.Condenser.ODK;
using Siemens.Welrator.Lang.Condenser.ODK.RepresentationElements;
using Siemens.Welrator.Lang.Condenser.ODK.RepresentationElements.Basic;
using Siemens.Welrator.Lang.Condenser.ODK.RepresentationElements.Basic.Networks;
using Siemens.Welrator.Lang.Condenser.ODK.RepresentationElements.Containers;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal.Attributes;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeSelectors;
using Siemens.Automation.ObjectFrame.MetaEditingCore;
using Siemens.Automation.ObjectFrame.MetaEditingCore.Using;
using Siemens.Automation.SearchReplace.Core.Helpers.Safety;
using Siemens.Welrator.Hwcn;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.NamedValueTypes.DOLExternal;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Analyses;
using Siemens.Welrator.Safety.Interface.FOM.Common;
using Siemens.Welrator.Safety.Interface.FOM.Compatibility;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.Interconnections;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions.SorRdy;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Legacy;
using Siemens.Welrator.Safety.Model.HantierungsSchiene;
using Siemens.Welrator.Safety.Model.HantierungsSchiene.OutputReqPC;
using Siemens.Welrator.Safety.Model.HantierungsSchiene.OutputTransfer;
using Siemens.Welrator.Safety.Model.TargetInfoProvider;
using Siemens.Welrator.Safety.Tia.CommunicationHandling.IObjectTransfer;
using Siemens.Welrator.Safety.Tia.FOM.Common;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Messages;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Descriptions;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Interconnections;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Common;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Common.Utils;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Common.Utils.Tia_Ambient;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.SchemaBlocks;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Structural;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Technical.Utils;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Technical.Verifier;
using Siemens.Welrator.Safety.Tia.FOM.Verifier;
using Siemens.Welrator.Safety.Tia.Resources;
using Siemens.Welrator.Safety.Tia.Resources.Properties.CommonConstants;
using Siemens.Welrator.Safety.Tia.Resources.TIAWordlist;
using static Siemens.Welrator.Safety.Tia.FOM.Supplements.Common.Utils.Tia_Ambient.FOMCacheDecorator;
using TemplatePos = global::Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.TemplatePos;
using IECPLInstructionProxyData = global::Siemens.Welrator.Lang.Model.Blocks.IECPLInstructionProxyData;

namespace Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores
{
    /// <summary>
    /// The extention to plc library related blocks
    /// </summary>
    class FLibraryBlock : FBlockExtension, IFLibraryBlock
    {
        /// <summary>
        /// Source of the GUIDs, the instruction name and the library element that this extension
        /// exposes.
        /// </summary>
        private readonly ILibraryBlockInternal m_LibBlock;
        /// <summary>
        /// Cache of operand types keyed by template position; Resolve fills it once with at most an
        /// In1 and an Out entry.
        /// </summary>
        private IDictionary<TemplatePos, TypeClass> m_OperandTypes = new Dictionary<TemplatePos, TypeClass>();
        /// <summary>
        /// Set after the first lookup so that an instruction without type selectors, which leaves
        /// the cache empty, is not looked up again.
        /// </summary>
        private bool m_TypeSelectorsResolved = false;
        private IFailsafeObjectFactory ObjectFactory { get; }
        public FLibraryBlock(FunctionalBlockData functionalBlockData, IFailsafeObjectFactory objectFactory, ILibraryBlockInternal libBlock) : base(functionalBlockData)
        {
            ObjectFactory = objectFactory;
            m_LibBlock = libBlock;
            // Only blocks whose identity origin is Library are accepted; otherwise construction
            // fails with the actual origin in the message.
            if (functionalBlockData.FBlockIdentity.Origin != BlockOrigin.Library)
            {
                var message = "Library!=functionalBlockData.FBlockIdentity.Origin. It is" + functionalBlockData.FBlockIdentity.Origin.ToString();
                throw new ArgumentException(message);
            }
        }

        #region Implementation of ILibraryBlock

        public Guid VersionGuid
        {
            get { return m_LibBlock.VersionGuid; }
        }
        public Guid TypeGuid
        {
            get { return m_LibBlock.TypeGuid; }
        }

        public bool IsPlcLibElement { get { return m_LibBlock.IsPlcLibElement; } }

        public Guid LibraryGuid
        {
            get { return m_LibBlock.LibraryGuid; }
        }

        /// <summary>
        /// The library part display name e.g. for CEL_E_FRELAY "compact enable relay E advanced" and not "CEL_E_FRELAY"
        /// </summary>
        public string LibraryPartDisplayName
        {
            get
            {
                // Throws InvalidOperationException when the library element is not a
                // VelvoTroLibInstruction.
                VelvoTroLibInstruction plcLibInstruction = GetPlcLibInstruction();
                return plcLibInstruction.LibraryPartDisplayName;
            }
        }



        public string OriginalPartName
        {
            get { return FBlock.OriginalPartName; }
        }

        public bool HasSourceType
        {
            get
            {
                // True only if the resolved instruction has at least one source type.
                return CheckHasTypeSelector(TemplatePos.In1);
            }
        }

        public bool HasDestinationType
        {
            get
            {
                return CheckHasTypeSelector(TemplatePos.Out);
            }
        }

        public TypeClass SourceType
        {
            get
            {
                Resolve();
                // The indexer throws KeyNotFoundException when there is no source type, so callers
                // should check HasSourceType first.
                return m_OperandTypes[TemplatePos.In1];
            }
        }

        public TypeClass DestinationType
        {
            get
            {
                Resolve();
                // Same rule as SourceType: check HasDestinationType first, or a missing Out entry
                // throws.
                return m_OperandTypes[TemplatePos.Out];
            }
        }

        public IFailsafeLibraryInstruction GetFailsafeLibraryInstruction()
        {
            // Both factory methods wrap the same proxy object and differ only in the interface
            // they request.
            return ObjectFactory.Create<IFailsafeLibraryInstruction>(GetLibInstructionProxy());
        }
        public IOfflineBlockBase GetFomBlockInProjectLib()
        {
            return ObjectFactory.Create<IOfflineBlockBase>(GetLibInstructionProxy());
        }
        public string InstructionName { get { return m_LibBlock.InstructionName; } }
        public string UniqueLibraryPartName { get { return LibraryPartDisplayName; } }

        #endregion

        private VelvoTroLibInstruction GetPlcLibInstruction()
        {
            var plcLibInstruction = m_LibBlock.PlcLibElement as VelvoTroLibInstruction;
            if (plcLibInstruction == null)
            {
                // String.Format writes an empty placeholder when the element is null, so the
                // message then carries no GUID.
                throw new InvalidOperationException(string.Format("Library Element (${0}) is no LibraryInstruction.", m_LibBlock.PlcLibElement?.TypeGuid));

            }
            return plcLibInstruction;
        }
        private Siemens.Automation.ObjectFrame.ICoreObject GetLibInstructionProxy()
        {
            // The service result is cast to ICoreObject: a null result passes through as null, and
            // an object of another type would throw InvalidCastException.
            return (Siemens.Automation.ObjectFrame.ICoreObject)GetPlcLibInstruction().GetService(typeof(IECPLInstructionProxyData));
        }
        private bool CheckHasTypeSelector(TemplatePos templatePos)
        {
            if (!m_TypeSelectorsResolved)
            {
                // Resolve checks the same flag itself, so this guard only avoids a redundant call.
                Resolve();
            }
            return m_OperandTypes.ContainsKey(templatePos);
        }
        private void Resolve()
        {
            // The lookup is skipped once it has run or the cache holds entries. Example: an
            // instruction without types leaves the cache empty but sets the flag, so later calls
            // do no new lookup.
            if ((!m_TypeSelectorsResolved) && (!m_OperandTypes.Any()))
            {
                m_OperandTypes = GetTypeSelectors();
                m_TypeSelectorsResolved = true;
            }
        }
        private IDictionary<TemplatePos, TypeClass> GetTypeSelectors()
        {
            var templateSelectors = new Dictionary<TemplatePos, TypeClass>();
            // With no IECPL block, or when the lookup finds no VelvoTroLibInstruction, the result
            // is an empty map, so neither type is reported.
            var iecplBlock = ((IHasIecplBlock)this).Block;
            var plcLibInstruction = (iecplBlock != null ? iecplBlock.PLC.PlcLibrary.LookupInLibrary(new LookupByLibObject(iecplBlock), null) : null) as VelvoTroLibInstruction;
            if (plcLibInstruction == null)
            {
                return templateSelectors;
            }
            // Only the first implementation and its first source type count. For example, source
            // types [A, B] give In1 = A. First() throws if there are no implementations.
            List<TypeClass> srcTypes = plcLibInstruction.Implementations.First().Value.SourceTypes(null);
            if (srcTypes.Any())
            {
                templateSelectors.Add(TemplatePos.In1, srcTypes.First());
            }
            // The destination type is taken the same way and stored under the Out position.
            List<TypeClass> dstTypes = plcLibInstruction.Implementations.First().Value.DestinationTypes(null);
            if (dstTypes.Any())
            {
                templateSelectors.Add(TemplatePos.Out, dstTypes.First());
            }
            return templateSelectors;
        }
    }
}
