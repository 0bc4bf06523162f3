using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.Exceptions;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    /// <summary>
    /// Data element of a datablock which is read.
    /// </summary>
    /// <typeparam name="TSource">The type of the source data element.</typeparam>
    internal class AttributedDBReadAccessFunctionalElement<TSource>
        : AttributedReferenceObjectOwnerFunctionalElement<TSource>, IIOModuleUsage, ICommunicationUsage, IDataBlockAccessor
        where TSource : class, ISourceElement
    {
        #region Fields

        /// <summary>
        /// Decides whether the accessed DB covers an F-module or communication layout; it is set up
        /// in OnInitialize.
        /// </summary>
        private readonly IUsedCoverDbDetector m_UsedCoverDbDetector;

        #endregion

        #region ctor

        /// <summary>
        /// Initializes a new instance of the <see cref="AttributedDBReadAccessFunctionalElement&lt;TSource&gt;"/> class.
        /// </summary>
        /// <param name="parent">The parent.</param>
        /// <param name="fSignatureFactory">The F signature factory.</param>
        /// <param name="usedCoverDbDetector">The used cover db detector instance. If this functional element represents
        /// a data block which covers a used F-Module or communication layout, the here passed data instance provides
        /// information required for detecting this F-Module or communication usage.</param>
        public AttributedDBReadAccessFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory, IUsedCoverDbDetector usedCoverDbDetector)
            : base(parent, fSignatureFactory)
        {
            // A detector is always required; every usage property below reads from it without
            // checking.
            if (usedCoverDbDetector == null)
            {
                throw new ArgumentNullException(paramName: nameof(usedCoverDbDetector));
            }

            m_UsedCoverDbDetector = usedCoverDbDetector;
        }

        #endregion ctor

        #region AttributedBaseFunctionalElement (override)

        /// <summary>
        /// Prepares the detector from the ident; without an ident it stays uninitialized, and what
        /// the usage properties then return depends on the detector.
        /// </summary>
        protected override void OnInitialize()
        {
            if (SourceData.HasIdent)
            {
                m_UsedCoverDbDetector.Initialize(SourceData.IdentDataAccess);
            }
        }
        #endregion AttributedBaseFunctionalElement (override)

        #region AttributedReferenceObjectOwnerFunctionalElement (override)

        /// <summary>
        /// Gets the type-specific part of the functional element name. Overrides BaseFunctionalElement.
        /// </summary>
        /// <param name="sourceData">The source information in the analyzer symbol table.</param>
        /// <returns>The type-specific part of the functional element's name.</returns>
        protected override string GetTypeSpecificationName(TSource sourceData)
        {
            // The name comes from the ident's type name, so an element without an ident cannot be
            // named and stops the calculation.
            if (sourceData.HasIdent)
            {
                return sourceData.IdentDataAccess.FETypeName;
            }

            throw new FunctionalSignatureCalculationException($"DBReadAccessElement {sourceData.GateType} has no ident to create a type based name");
        }

        /// <summary>
        /// Gets a value representing the type of the reference object.
        /// If an object does not have such a node, FunctionalElementType (None) will be returned.
        /// </summary>
        public override FunctionalElementType GetReferenceObjectType()
        {
            // A DB read shares the DB state reference object type, so both are treated alike as
            // reference objects.
            return FunctionalElementType.DBStateReferenceObject;
        }

        #endregion AttributedReferenceObjectOwnerFunctionalElement (override)

        #region IDataBlockAccessor Members

        /// <summary>
        /// Gets a value indicating whether the instance really uses a data block (not simulating data block usage).
        /// </summary>
        bool IDataBlockAccessor.UsesDataBlock =>
            SourceData.IdentDataAccess is IDbAccessIdentDataAccess
            && !((IDbAccessIdentDataAccess)SourceData.IdentDataAccess).IsMultiInstAccess;

        /// <summary>
        /// Gets the name of the data block which is used by this instance.
        /// </summary>
        string IDataBlockAccessor.DataBlockName
        {
            get
            {
                // Only a direct, non-multi-instance DB access has a DB name of its own; callers
                // must check UsesDataBlock first.
                if (!((IDataBlockAccessor)this).UsesDataBlock)
                {
                    throw new InvalidOperationException("This instance does not use a datablock. Ask UsesDataBlock prior to call this method.");
                }

                // The cast is safe because UsesDataBlock has just confirmed the type.
                return ((IDbAccessIdentDataAccess)SourceData.IdentDataAccess).GetDbName();
            }
        }

        /// <summary>
        /// Looks up the accessed DB through the parent code block, under the same precondition as
        /// DataBlockName.
        /// </summary>
        IDataBlockInformationProvider IDataBlockAccessor.GetDataBlockInformationProvider()
        {
            if (!((IDataBlockAccessor)this).UsesDataBlock)
            {
                throw new InvalidOperationException("This instance does not use a datablock. Ask UsesDataBlock prior to call this method.");
            }

            // The parent is cast to ICodeBlockFunctionalElement, so this element must sit directly
            // under a code block.
            if (((ICodeBlockFunctionalElement)ParentElement).GetDataBlockInformationProvider(((IDbAccessIdentDataAccess)SourceData.IdentDataAccess).GetDbName(), out var provider))
            {
                return provider;
            }

            // A DB that is accessed but unknown to the runtime group stops the calculation.
            throw new FunctionalSignatureCalculationException("A used data block could not be found in the list of failsafe blocks of the current runtimegroup.");
        }

        #endregion IDataBlockAccessor Members

        #region Operations

        /// <summary>
        /// Visualizes an AttributedDBReadAccessFunctionalElement using a visualizer.
        /// </summary>
        /// <param name="visualizer">The visualizer which renders the functional element data.</param>
        /// <param name="level">The level of the visualized object within the hierarchy.</param>
        public override void Visualize(IVisualizer visualizer, int level)
        {
            // A null visualizer is rejected here so the failure is an argument error instead of a
            // null dereference.
            if (visualizer == null)
            {
                throw new ArgumentNullException(paramName: nameof(visualizer));
            }

            visualizer.Visualize(this, level);
        }

        #endregion Operations

        #region IIOModuleUsage Members

        /// <summary>
        /// Gets a value indicating whether this instance really uses an FModule. If not, this FModule usage is only simulated, because
        /// a dbState or a dbRead which operates on the fModuleLayout datablock is not a "real" F module usage.
        /// </summary>
        public bool UsesFModule => m_UsedCoverDbDetector.UsesFModule;

        /// <summary>
        /// Gets the F modules which are really used by this instance.
        /// </summary>
        public IEnumerable<IFModule> UsedFModules => m_UsedCoverDbDetector.UsedFModules;
        #endregion IIOModuleUsage Members

        #region ICommunicationUsage Members

        /// <summary>
        /// Gets a value indicating whether this instance really uses communication. The communication usage is null if a dbRead or dbState
        /// operates on the communicationlayout datablock and is therefore only a simulation of a communication usage.
        /// </summary>
        public bool UsesCommunications => m_UsedCoverDbDetector.UsesCommunications;

        /// <summary>
        /// Supplied by the detector, like the other usage members.
        /// </summary>
        public IEnumerable<IFCommunication> UsedFCommunications => m_UsedCoverDbDetector.UsedFCommunications;
        #endregion ICommunicationUsage Members
    }
}
