using System;
using System.Linq;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Model;
using Siemens.Welrator.Safety.Tia.FOM.Supplements.Functional.Cores;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
    /// <summary>
    /// Implements <see cref="IFOpcUaProviderInstance"/> interface.
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{DebugString(),nq}")]
    internal class FOpcUaProviderInstance : FFrameLogicBlock, IFOpcUaProviderInstance
    {
        #region ==================== constructor ====================

        /// <summary>
        /// Initializes a new instance of the <see cref="FOpcUaProviderInstance"/> class.
        /// </summary>
        /// <param name="functionalBlockData">
        /// The functional block data.
        /// </param>
        public FOpcUaProviderInstance(FunctionalBlockData functionalBlockData) 
            : base(functionalBlockData)
        {
        }
        #endregion

        #region ==================== IFOpcUaProviderInstance members ====================

        /// <inheritdoc cref="IFOM.IsCoverBlock"/>
        public override bool IsCoverBlock => true;

        /// <summary>
        /// Gets the provider.
        /// </summary>
        public IFOpcUaProvider Provider
        {
            // Throws rather than returning null, so callers that may meet a cover instance without
            // a linked provider should check HasProvider first.
            get
            {
                if (!this.HasProvider)
                {
                    throw new InvalidOperationException("This cover instance has no provider.");
                }

                // The instance data block is linked to its provider through the cover relation,
                // and HasProvider checks that same relation, so both members must keep using the
                // same relation name.
                ICoreObject coreObject = this.BlockData.FBlock.ExtractEncapsulatedCoreObject().GetLinkedObject(
                    SafetyOverOpcUaProvider.InRelations.CoverInstanceDataBlockToSafetyOverOpcUaProvider);

                return this.FailsafeObjectFactory.Create<IFOpcUaProvider>(coreObject);
            }
        }

        /// <summary>
        /// Returns true if the <see cref="Provider"/> is valid.
        /// </summary>
        public bool HasProvider => this.BlockData.FBlock.ExtractEncapsulatedCoreObject().HasLinkedObject(
            SafetyOverOpcUaProvider.InRelations.CoverInstanceDataBlockToSafetyOverOpcUaProvider);

        /// <summary>
        /// Gets the schema.
        /// </summary>
        public IFOpcUaProviderSchema Schema => this.GetFBlock<IFInstanceDataBlock>()
            .FunctionBlock.GetFBlockExtension<IFOpcUaProviderSchema>();

        /// <summary>
        /// Returns true if the <see cref="Schema"/> is valid.
        /// </summary>
        public bool HasSchema => this.GetFBlock<IFInstanceDataBlock>().HasFunctionBlock;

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
                // The return value is discarded: when the interface has no valid SAFETY_DATA
                // member this getter returns null rather than throwing, unless the object is
                // disposed.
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
                // As with SafetyDataUdt, a missing or invalid NON_SAFETY_DATA member gives null,
                // not an exception.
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

            // Only the first interface child with this exact, case-sensitive name is used; if no
            // child matches, the null-conditional yields null and the method returns false.
            ICoreObject udtCoreObject = this.Block.BlockInterface.Children.FirstOrDefault(x => x.Name == name)
                ?.TypeData.GetExternalType();
            // Each check guards the next one: a null type is rejected before IsValidNoRef is
            // called, and an invalid type object is never passed to the factory, so udt stays null
            // on every false path.
            return udtCoreObject != null
                   && udtCoreObject.IsValidNoRef()
                   && this.FailsafeObjectFactory.TryCreate(udtCoreObject, out udt);
        }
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
            // The getters return null when a UDT is absent, so "--" keeps the debug text readable
            // for a half-configured block.
            sb.Append(" SafetyData=" + (this.SafetyDataUdt?.Name ?? "--"));
            sb.Append(" NonSafetyData=" + (this.NonSafetyDataUdt?.Name ?? "--"));
            // When either UDT is missing its part of the selector is empty, so the text reads for
            // example "SchemaSelector=_" for a block with neither.
            sb.Append($" SchemaSelector={this.SafetyDataUdt?.InstanceId}_{this.NonSafetyDataUdt?.InstanceId}");
            return sb.ToString();
        }
        #endregion
    }
}
