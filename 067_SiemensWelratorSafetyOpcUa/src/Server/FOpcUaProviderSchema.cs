using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
    /// <summary>
    /// Implements <see cref="IFOpcUaProviderSchema"/>.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{DebugString(),nq}")]
    internal class FOpcUaProviderSchema : CoverSchemaBase, IFOpcUaProviderSchema
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FOpcUaProviderSchema"/> class.
        /// </summary>
        /// <param name="functionalBlockData">
        /// The functional block data.
        /// </param>
        public FOpcUaProviderSchema(FunctionalBlockData functionalBlockData) 
            : base(functionalBlockData)
        {
        }
        #region IFOpcUaProviderSchema members

        /// <summary>
        /// Returns true if <see cref="LibBlock"/> is valid.
        /// </summary>
        public bool HasLibBlock => this.TryCreateLibBlock(out IFLibraryBlock _);

        /// <summary>
        /// Gets the library block.
        /// </summary>
        public IFLibraryBlock LibBlock
        {
            get
            {
                this.CheckForDisposed();
                // The result of the Try call is ignored, so a missing library block shows up as
                // null here.
                this.TryCreateLibBlock(out IFLibraryBlock libraryBlock);
                return libraryBlock;
            }
        }

        /// <summary>
        /// Tries to create the library block.
        /// </summary>
        /// <param name="libraryBlock">
        /// The library block.
        /// </param>
        /// <returns>
        /// true if the <paramref name="libraryBlock"/> is valid, otherwise false.
        /// </returns>
        private bool TryCreateLibBlock(out IFLibraryBlock libraryBlock)
        {
            // Block, BlockInterface and the F_OPC_UA_PROVIDER member are null-checked here, so a
            // missing member gives a null coreObject.
            ICoreObject coreObject = this.Block?.BlockInterface
                ?.GetChildByNameOrDefault("F_OPC_UA_PROVIDER")?.TypeData.GetExternalType();
            // A null coreObject is passed to TryCreate as it is. HasLibBlock then depends on
            // TryCreate returning false, without an extra null check, when no library block type
            // was found.
            return this.FailsafeObjectFactory.TryCreate(coreObject, out libraryBlock);
        }

        /// <summary>
        /// Gets the providers.
        /// </summary>
        public IEnumerable<IFOpcUaProvider> Providers
        {
            get
            {
                this.CheckForDisposed();
                // The linked objects are first copied into a list, and ToListAndDispose handles
                // the source enumeration. Select is lazy, however, so the provider wrappers are
                // only created when the caller enumerates the result, and they are created again
                // on each enumeration.
                return this.BlockData.FBlock.ExtractEncapsulatedCoreObject().GetLinkedObjects(
                        SafetyOverOpcUaProvider.InRelations.CoverFunctionBlockToSafetyOverOpcUaProvider).ToListAndDispose()
                    .Select(x => this.FailsafeObjectFactory.Create<IFOpcUaProvider>(x));
            }
        }

        /// <summary>
        /// Returns true if <see cref="SafetyDataUdt"/> is valid.
        /// </summary>
        public bool HasSafetyDataUdt => this.TryGetSafetyDataUdt(out IUdt _);

        /// <summary>
        /// Gets the safety data UDT.
        /// </summary>
        public IUdt SafetyDataUdt
        {
            get
            {
                this.CheckForDisposed();
                // Returns null when the schema interface has no valid SAFETY_DATA member; only a
                // disposed object makes this getter throw.
                this.TryGetSafetyDataUdt(out IUdt udt);
                return udt;
            }
        }

        /// <summary>
        /// Tries to get the safety data UDT.
        /// </summary>
        /// <param name="udt">
        /// The returns value.
        /// </param>
        /// <returns>
        /// true if the <paramref name="udt"/> is valid, otherwise false.
        /// </returns>
        private bool TryGetSafetyDataUdt(out IUdt udt)
        {
            return this.GetUdtFromBlockInterface("SAFETY_DATA", out udt);
        }

        /// <summary>
        /// Returns true if <see cref="InputSignalsUdt"/> is valid.
        /// </summary>
        public bool HasInputSignalsUdt => this.TryGetInputSignalsUdt(out IUdt _);

        /// <summary>
        /// Gets the input signals UDT.
        /// </summary>
        public IUdt InputSignalsUdt
        {
            get
            {
                this.CheckForDisposed();
                // Returns null when the INPUT_SIGNALS member is absent or its type is invalid.
                this.TryGetInputSignalsUdt(out IUdt udt);
                return udt;
            }
        }

        /// <summary>
        /// Tries to get the input signals UDT.
        /// </summary>
        /// <param name="udt">
        /// The returns value.
        /// </param>
        /// <returns>
        /// true if the <paramref name="udt"/> is valid, otherwise false.
        /// </returns>
        private bool TryGetInputSignalsUdt(out IUdt udt)
        {
            return this.GetUdtFromBlockInterface("INPUT_SIGNALS", out udt);
        }

        /// <summary>
        /// Returns true if <see cref="NonSafetyDataUdt"/> is valid.
        /// </summary>
        public bool HasNonSafetyDataUdt => this.TryGetNonSafetyDataUdt(out IUdt _);

        /// <summary>
        /// Gets the non-safety data UDT.
        /// </summary>
        public IUdt NonSafetyDataUdt
        {
            get
            {
                this.CheckForDisposed();
                // Returns null when the NON_SAFETY_DATA member is absent or its type is invalid.
                this.TryGetNonSafetyDataUdt(out IUdt udt);
                return udt;
            }
        }

        /// <summary>
        /// Tries to get the non-safety data UDT.
        /// </summary>
        /// <param name="udt">
        /// The returns value.
        /// </param>
        /// <returns>
        /// true if the <paramref name="udt"/> is valid, otherwise false.
        /// </returns>
        private bool TryGetNonSafetyDataUdt(out IUdt udt)
        {
            return this.GetUdtFromBlockInterface("NON_SAFETY_DATA", out udt);
        }

        /// <summary>
        /// Returns true if <see cref="OutputSignalsUdt"/> is valid.
        /// </summary>
        public bool HasOutputSignalsUdt => this.TryGetOutputSignalsUdt(out IUdt _);

        /// <summary>
        /// Gets the output signals UDT.
        /// </summary>
        public IUdt OutputSignalsUdt
        {
            get
            {
                this.CheckForDisposed();
                // Returns null when the OUTPUT_SIGNALS member is absent or its type is invalid.
                this.TryGetOutputSignalsUdt(out IUdt udt);
                return udt;
            }
        }

        /// <summary>
        /// Tries to get the output signals UDT.
        /// </summary>
        /// <param name="udt">
        /// The returns value.
        /// </param>
        /// <returns>
        /// true if the <paramref name="udt"/> is valid, otherwise false.
        /// </returns>
        private bool TryGetOutputSignalsUdt(out IUdt udt)
        {
            return this.GetUdtFromBlockInterface("OUTPUT_SIGNALS", out udt);
        }
        #endregion

        /// <summary>
        /// Tries to get the specified UDT from the block interface.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
        /// <param name="udt">
        /// The returns value.
        /// </param>
        /// <returns>
        /// true if the <paramref name="udt"/> is valid, otherwise false.
        /// </returns>
        private bool GetUdtFromBlockInterface(string name, out IUdt udt)
        {
            udt = null;

            // Lookup is by exact name and the first match wins. A name missing from the interface
            // gives false, not an exception; a null Block or BlockInterface does throw.
            ICoreObject udtCoreObject = this.Block.BlockInterface.Children.FirstOrDefault(x => x.Name == name)
                ?.TypeData.GetExternalType();
            // The short-circuit order matters: null is rejected before the validity check, and
            // only a valid type reaches the factory, so udt is null whenever the method returns
            // false.
            return udtCoreObject != null
                   && udtCoreObject.IsValidNoRef()
                   && this.FailsafeObjectFactory.TryCreate(udtCoreObject, out udt);
        }

        #region IBlockInterfaceFingerprint members

        /// <summary>
        /// Gets or sets the code generation block interface fingerprint.
        /// </summary>
        public string CodeGenerationBlockInterfaceFingerprint
        {
            get
            {
                this.CheckForDisposed();
                // This is the stored fingerprint from the last code generation. It is compared
                // against CalculateNewCodeGenerationUdtFingerPrint to tell whether the interface
                // has changed since then.
                return this.BlockInfo.CodeGenerationFingerprint;
            }

            set
            {
                this.CheckForDisposed();
                // Stored in the block-info attribute set, so it stays with the block rather than
                // with this wrapper object.
                this.BlockInfo.CodeGenerationFingerprint = value;
            }
        }

        /// <summary>
        /// Gets the code generation block interface fingerprint (self-calculated).
        /// </summary>
        /// <returns>
        /// The new fingerprint string.
        /// </returns>
        public string CalculateNewCodeGenerationUdtFingerPrint()
        {
            // Computed from the current block interface each time it is called; nothing is cached
            // or stored here. Assigning the result to CodeGenerationBlockInterfaceFingerprint is
            // left to the caller.
            return this.FBlock.BlockInterface.GetFingerPrint(InterfaceFingerPrintOptions.Normal);
        }

        /// <summary>
        /// Fetched again on every access. The true argument is passed to GetAttributeSet each time,
        /// and the result is cast to IFBlockInfo, so the attribute set must implement that
        /// interface.
        /// </summary>
        private IFBlockInfo BlockInfo => (IFBlockInfo)((IFObject)this.FBlock.BlockInfo)
            .ExtractEncapsulatedCoreObject().GetAttributeSet(typeof(IFBlockInfo), true);
        #endregion

        #region ==================== overrides ====================

        /// <summary>
        /// Returns the debug string.
        /// </summary>
        protected override string DebugString()
        {
            var sb = new StringBuilder();
            sb.Append(GetType().GetCompactName());
            sb.Append(" Name=" + Name);
            // A missing UDT shows as "--" rather than making the debug display throw.
            sb.Append(" SafetyData=" + (this.SafetyDataUdt?.Name ?? "--"));
            sb.Append(" NonSafetyData=" + (this.NonSafetyDataUdt?.Name ?? "--"));
            // A missing UDT leaves its half of the selector empty, for example "SchemaSelector=_"
            // when neither is present.
            sb.Append($" SchemaSelector={this.SafetyDataUdt?.InstanceId}_{this.NonSafetyDataUdt?.InstanceId}");
            return sb.ToString();
        }
        #endregion
    }

    /// <summary>
    /// Implements <see cref="IProviderObjectMapping"/> interface.
    /// </summary>
    internal class ProviderObjectMappingCore : IProviderObjectMapping
    {
        #region ==================== members ====================

        /// <summary>
        /// Gets the core object.
        /// </summary>
        private ICoreObject CoreObject { get; }
        #endregion

        #region ==================== constructor ====================

        /// <summary>
        /// Initializes a new instance of the <see cref="ProviderObjectMappingCore"/> class.
        /// </summary>
        /// <param name="coreObject">
        /// The core object.
        /// </param>
        public ProviderObjectMappingCore(ICoreObject coreObject)
        {
            // Rejecting null here means every later attribute access can assume a core object
            // exists.
            this.CoreObject = coreObject ?? throw new System.ArgumentNullException(nameof(coreObject));
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Gets the specific data.
        /// </summary>
        private IUaSafetyProviderSpecificData SpecificData => (IUaSafetyProviderSpecificData)this.CoreObject
            .GetAttributeSet(typeof(IUaSafetyProviderSpecificData), true);
        #endregion
        #region IProviderObjectMapping members

        /// <summary>
        /// Returns true if <see cref="SafetyData"/> is valid.
        /// </summary>
        public bool HasSafetyData => !string.IsNullOrEmpty(this.SafetyData);

        /// <summary>
        /// Returns true if <see cref="NonSafetyData"/> is valid.
        /// </summary>
        public bool HasNonSafetyData => !string.IsNullOrEmpty(this.NonSafetyData);

        /// <summary>
        /// Returns true if <see cref="InputSignals"/> is valid.
        /// </summary>
        public bool HasInputSignals => !string.IsNullOrEmpty(this.InputSignals);

        /// <summary>
        /// Returns true if <see cref="OutputSignals"/> is valid.
        /// </summary>
        public bool HasOutputSignals => !string.IsNullOrEmpty(this.OutputSignals);

        /// <summary>
        /// Returns true if <see cref="SafetyProviderId"/> is valid.
        /// </summary>
        public bool HasSafetyProviderId => !string.IsNullOrEmpty(this.SafetyProviderId);

        /// <summary>
        /// Returns true if <see cref="SafetyBaseId"/> is valid.        
        /// </summary>
        public bool HasSafetyBaseId => !string.IsNullOrEmpty(this.SafetyBaseId);

        /// <summary>
        /// Tries to get safety data mapping.
        /// </summary>
        /// <param name="mapping">
        /// The return value.
        /// </param>
        /// <returns>
        /// true if the mapping is valid.
        /// </returns>
        public bool TryGetSafetyData(out string mapping)
        {
            // The mapping is copied out even when the method returns false, so a caller sees null
            // or an empty string rather than an unset value.
            mapping = this.SafetyData;
            return this.HasSafetyData;
        }

        /// <summary>
        /// Tries to get non-safety data mapping.
        /// </summary>
        /// <param name="mapping">
        /// The return value.
        /// </param>
        /// <returns>
        /// true if the mapping is valid.
        /// </returns>
        public bool TryGetNonSafetyData(out string mapping)
        {
            mapping = this.NonSafetyData;
            return this.HasNonSafetyData;
        }

        /// <summary>
        /// Tries to get input signals mapping.
        /// </summary>
        /// <param name="mapping">
        /// The return value.
        /// </param>
        /// <returns>
        /// true if the mapping is valid.
        /// </returns>
        public bool TryGetInputSignals(out string mapping)
        {
            mapping = this.InputSignals;
            return this.HasInputSignals;
        }

        /// <summary>
        /// Tries to get output signals mapping.
        /// </summary>
        /// <param name="mapping">
        /// The return value.
        /// </param>
        /// <returns>
        /// true if the mapping is valid.
        /// </returns>
        public bool TryGetOutputSignals(out string mapping)
        {
            mapping = this.OutputSignals;
            return this.HasOutputSignals;
        }

        /// <summary>
        /// Tries to get provider id mapping.
        /// </summary>
        /// <param name="mapping">
        /// The return value.
        /// </param>
        /// <returns>
        /// true if the mapping is valid.
        /// </returns>
        public bool TryGetSafetyProviderIdMapping(out string mapping)
        {
            // The same empty-is-missing rule applies to the provider id: an empty string returns
            // false.
            mapping = this.SafetyProviderId;
            return this.HasSafetyProviderId;
        }

        /// <summary>
        /// Tries to get base id mapping.
        /// </summary>
        /// <param name="mapping">
        /// The return value.
        /// </param>
        /// <returns>
        /// true if the mapping is valid.
        /// </returns>
        public bool TryGetSafetyBaseIdMapping(out string mapping)
        {
            mapping = this.SafetyBaseId;
            return this.HasSafetyBaseId;
        }

        /// <summary>
        /// Gets or sets the mapping of the safety data.
        /// </summary>
        public string SafetyData
        {
            get => this.SpecificData.SafetyDataMapping;
            // The value is written straight into the attribute set without any check, so storing
            // an empty string makes HasSafetyData false again.
            set => this.SpecificData.SafetyDataMapping = value;
        }

        /// <summary>
        /// Gets or sets the mapping of the non-safety data.
        /// </summary>
        public string NonSafetyData
        {
            get => this.SpecificData.NonSafetyDataMapping;
            set => this.SpecificData.NonSafetyDataMapping = value;
        }

        /// <summary>
        /// Gets or sets the mapping of the input signals.
        /// </summary>
        public string InputSignals
        {
            get => this.SpecificData.InputSignalsMapping;
            set => this.SpecificData.InputSignalsMapping = value;
        }

        /// <summary>
        /// Gets or sets the mapping of the provider id.
        /// </summary>
        public string SafetyProviderId
        {
            get => this.SpecificData.ProviderIdMapping;
            set => this.SpecificData.ProviderIdMapping = value;
        }

        /// <summary>
        /// Gets or sets the mapping of the base id.
        /// </summary>
        public string SafetyBaseId
        {
            get => this.SpecificData.BaseIdMapping;
            set => this.SpecificData.BaseIdMapping = value;
        }

        /// <summary>
        /// Gets or sets the mapping of the output signals.
        /// </summary>
        public string OutputSignals
        {
            get => this.SpecificData.OutputSignalsMapping;
            set => this.SpecificData.OutputSignalsMapping = value;
        }

        #endregion
    }
}
