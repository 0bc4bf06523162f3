using System;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface.FOM;


namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    /// <summary>
    /// Satellite element for one data-block state access; most behaviour is forwarded to the ident
    /// data access and the cover-DB detector passed to the constructor.
    /// </summary>
    internal sealed class DBStateImpactFunctionalElement : IntrinsicFunctionalElement, IReferenceObjectOwner, IIOModuleUsage, ICommunicationUsage,
        ISatelliteElement, IIdentOwner, IDBState, IDataBlockAccessor, IIdentBasedFSignatureCalculationDataProvider
    {
        #region array

        /// <summary>
        /// Gets the base element.
        /// </summary>
        /// <value> The base element. </value>
        public IFunctionalElement BaseElement { get; }

        #endregion

        #region datablock state

        /// <summary>
        /// Gets or sets a value indicating whether this instance is initial state.
        /// </summary>
        /// <value> <c>true</c> if this instance is initial state; otherwise, <c>false</c> . </value>
        bool IDBState.IsInitialState { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is exit state.
        /// </summary>
        /// <value> <c>true</c> if this instance is exit state; otherwise, <c>false</c> . </value>
        bool IDBState.IsExitState { get; set; }

        #endregion
        #region IIdentOwner

        /// <summary>
        /// Gets a value indicating whether this instance has ident.
        /// </summary>
        /// <value> <c>true</c> if this instance has ident; otherwise, <c>false</c> . </value>
        bool IIdentOwner.HasIdent => m_IdentDataAccess != null;

        /// <summary>
        /// Gets the ident data access.
        /// </summary>
        /// <value> The ident data access. </value>
        IIdentDataAccess IIdentOwner.IdentDataAccess => m_IdentDataAccess;

        /// <summary>
        /// May be null; HasIdent, IsGlobal and UsesDataBlock all test for that, but DataType reads
        /// it without a check.
        /// </summary>
        private readonly IIdentDataAccess m_IdentDataAccess;

        /// <summary>
        /// Gets a value indicating whether this instance is a global instance.
        /// </summary>
        /// <value> <c>true</c> if this instance is global; otherwise, <c>false</c> . </value>
        public bool IsGlobal => m_IdentDataAccess != null && m_IdentDataAccess.IsGlobalAccess;

        /// <summary>
        /// Gets the name of the reference.
        /// </summary>
        /// <returns> The name of the reference object. </returns>
        public string ReferenceName => Name;

        /// <summary>
        /// Gets the type of the reference.
        /// </summary>
        /// <returns> The type of the reference torwards the actual type. </returns>
        public uint ReferencedDataType => DataType;

        /// <summary>
        /// Gets or sets the referenced object.
        /// </summary>
        /// <value> The referenced object. </value>
        public IFunctionalElement ReferencedObject { get; set; }

        /// <summary>
        /// Always true, so every instance of this element counts as functionally relevant.
        /// </summary>
        public bool IsFunctionalRelevant => true;

        /// <summary>
        /// Gets the type of the reference object.
        /// </summary>
        /// <value> The type of the reference object. </value>
        public FunctionalElementType GetReferenceObjectType()
        {
            // Fixed type, regardless of what ReferencedObject is later set to.
            return FunctionalElementType.DBStateReferenceObject;
        }

        #endregion

        #region datablock accessor

        /// <summary>
        /// Gets a value indicating whether this instance uses data block.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance uses data block; otherwise, <c>false</c>.
        /// </value>
        bool IDataBlockAccessor.UsesDataBlock =>
            ((IIdentOwner)this).HasIdent
            && ((IIdentOwner)this).IdentDataAccess is IDbAccessIdentDataAccess
            && ((IDbAccessIdentDataAccess) ((IIdentOwner) this).IdentDataAccess).IsMultiInstAccess == false;

        /// <summary>
        /// Gets the name of the referenced data block.
        /// </summary>
        /// <value> The name of the data block. </value>
        /// <exception cref="System.InvalidOperationException"> This instance does not use a data block. <br/>Ask UsesDataBlock prior to call this method. </exception>
        string IDataBlockAccessor.DataBlockName
        {
            get
            {
                // Callers must check UsesDataBlock first; a multi-instance access or a missing
                // ident makes this throw.
                if (((IDataBlockAccessor) this).UsesDataBlock == false)
                {
                    throw new InvalidOperationException(
                        "This instance does not use a datablock. Ask UsesDataBlock prior to call this method.");
                }

                // The cast holds because UsesDataBlock has just confirmed the ident is an
                // IDbAccessIdentDataAccess.
                return ((IDbAccessIdentDataAccess) ((IIdentOwner) this).IdentDataAccess).GetDbName();
            }
        }

        /// <summary>
        /// Gets the data block information provider.
        /// </summary>
        /// <returns> A data block information provider. </returns>
        /// <exception cref="System.InvalidOperationException"> This instance does not use a data block. <br/>Ask UsesDataBlock prior to call this method. </exception>
        IDataBlockInformationProvider IDataBlockAccessor.GetDataBlockInformationProvider()
        {
            if (((IDataBlockAccessor)this).UsesDataBlock == false)
            {
                throw new InvalidOperationException(
                    "This instance does not use a datablock. Ask UsesDataBlock prior to call this method.");
            }

            // The lookup is delegated to the parent, so the parent must be an
            // ICodeBlockFunctionalElement or the cast throws.
            if (((ICodeBlockFunctionalElement)ParentElement).GetDataBlockInformationProvider(
                ((IDbAccessIdentDataAccess) ((IIdentOwner) (this)).IdentDataAccess).GetDbName(),
                out var dataBlockInformationProvider))
            {
                return dataBlockInformationProvider;
            }

            // this should not happen, because each db instance must reference a datablock
            throw new FunctionalSignatureCalculationException(
                "A used data block could not be found in the list of failsafe blocks of the current runtimegroup.");
        }

        #endregion

        #region ident based calculation data

        IIdentDataAccess IIdentBasedFSignatureCalculationDataProvider.GetIdentDataAccess()
        {
            return m_IdentDataAccess;
        }

        #endregion

        #region constructor
        /// <summary>
        /// The parent is typed as a code block because GetDataBlockInformationProvider later casts
        /// ParentElement to that type.
        /// </summary>
        public DBStateImpactFunctionalElement(ICodeBlockFunctionalElement parent,
            IFunctionalElement declaringFunctionalElement, IIdentDataAccess identDataAccess,
            IFSignatureFactory fSignatureFactory, IUsedCoverDbDetector usedCoverDbDetector)
            : base(parent, fSignatureFactory)
        {
            ((IDBState)this).IsInitialState = false;
            ((IDBState)this).IsExitState = false;
            // The states are reset before the argument checks, so a failed check still leaves an
            // object with both flags false.
            if (declaringFunctionalElement == null)
            {
                throw new ArgumentNullException(nameof(declaringFunctionalElement));
            }

            if (usedCoverDbDetector == null)
            {
                throw new ArgumentNullException(nameof(usedCoverDbDetector));
            }

            BaseElement = declaringFunctionalElement;
            // A null ident is accepted here; it only means the element has no ident.
            m_IdentDataAccess = identDataAccess;
            m_UsedCoverDbDetector = usedCoverDbDetector;
        }
        #endregion

        #region Calculate datatype

        /// <summary>
        /// Returns the data type of the ident value.
        /// </summary>
        protected override uint DataType
        {
            get
            {
                // Throws NullReferenceException when the element was built without an ident.
                return m_IdentDataAccess.CommonOperandType;
            }
        }
        #endregion

        #region visualize

        /// <summary>
        /// The level is ignored; a satellite element has no children to indent.
        /// </summary>
        public override void Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this);
        }
        #endregion
        #region UsedCommunications


        /// <summary>
        /// All FModule and communication usage comes from this detector; the constructor rejects
        /// null.
        /// </summary>
        private readonly IUsedCoverDbDetector m_UsedCoverDbDetector;

        /// <summary>
        /// Gets a value indicating whether this instance uses FModule.
        /// </summary>
        /// <value> <c>true</c> if this instance uses FModule; otherwise, <c>false</c> . </value>
        public bool UsesFModule => m_UsedCoverDbDetector.UsesFModule;

        /// <summary>
        /// Gets the used FModules.
        /// </summary>
        /// <value> The used FModules. </value>
        public System.Collections.Generic.IEnumerable<IFModule> UsedFModules => m_UsedCoverDbDetector.UsedFModules;

        public bool UsesCommunications => m_UsedCoverDbDetector.UsesCommunications;

        public System.Collections.Generic.IEnumerable<IFCommunication> UsedFCommunications => m_UsedCoverDbDetector.UsedFCommunications;

        #endregion
    }
}
