/*
 * Represents a data-block state element in the functional signature model. Its identity value and
 * type name both come from the source's ident data, and it refuses to produce either when the
 * source has no ident. Construction marks the state as neither initial nor exit. OnInitialize then
 * hands the ident data to the injected IO-module detector, which afterwards answers UsesFModule
 * and UsedFModules. The IDataBlockAccessor members let callers ask whether a non-multi-instance
 * data block is accessed and, if so, get its name and its information provider through the parent
 * code block.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM;


namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal class AttributedDBStateFunctionalElement<TSource> : AttributedReferenceObjectOwnerFunctionalElement<TSource>, IDBState, IIOModuleUsage, IDataBlockAccessor
       where TSource : class, ISourceElement
    {
        /// <summary>
        /// The F-module properties only forward to this detector, so their answers depend on
        /// OnInitialize having passed it the ident data.
        /// </summary>
        private readonly IUsedIOModuleDetector m_UsedIOModuleDetector;

        public AttributedDBStateFunctionalElement(ICodeBlockFunctionalElement parent, IFSignatureFactory fSignatureFactory, IUsedIOModuleDetector usedIoModuleDetector) : base(parent, fSignatureFactory)
        {
            // Checked here so that a missing detector fails at construction rather than later,
            // inside the forwarding properties.
            if (usedIoModuleDetector == null)
            {
                throw new ArgumentNullException(nameof(usedIoModuleDetector));
            }

            m_UsedIOModuleDetector = usedIoModuleDetector;

            ((IDBState) this).IsInitialState = false;
            ((IDBState) this).IsExitState = false;
        }

        bool IDBState.IsInitialState { get; set; }
        bool IDBState.IsExitState { get; set; }

        protected override Calculation.IFSignatureValue IdentityValue
        {
            get
            {
                if (!SourceData.HasIdent)
                {
                    throw new FunctionalSignatureCalculationException("DBStateElement " + Name + " has no ident to create an identityvalue");
                }
                return SourceData.IdentDataAccess.GetIdentityValue();
            }
        }

        protected override void OnInitialize()
        {
            if (SourceData.HasIdent)
            {
                m_UsedIOModuleDetector.Initialize(SourceData.IdentDataAccess);
            }
        }

        /// <summary>
        /// The FE type name is returned as it is, not passed through GetFProgramWideUniqueName as
        /// in the default and label elements.
        /// </summary>
        protected override string GetTypeSpecificationName(TSource sourceData)
        {
            if (!sourceData.HasIdent)
            {
                throw new FunctionalSignatureCalculationException(string.Format("DBStateElement {0} has no ident to create a type based name", sourceData.GateType));
            }
            return  sourceData.IdentDataAccess.FETypeName;
        }
        
        /// <summary>
        /// Global only when an ident exists and it is a DB member access flagged as global; any
        /// other kind of ident yields false.
        /// </summary>
        public override bool IsGlobal
        {
            get { return SourceData.HasIdent && SourceData.IdentDataAccess is IDbMemberIdentDataAccess && ((IDbMemberIdentDataAccess)SourceData.IdentDataAccess).IsGlobal; }    
        }

        public override FunctionalElementType GetReferenceObjectType()
        {
            return FunctionalElementType.DBStateReferenceObject;
        }

        /// <summary>
        /// True only for a DB access ident that is not a multi-instance access. DataBlockName and
        /// GetDataBlockInformationProvider both require this to be true and throw
        /// InvalidOperationException otherwise.
        /// </summary>
        bool IDataBlockAccessor.UsesDataBlock
        {
            get
            {
                return SourceData.IdentDataAccess is IDbAccessIdentDataAccess && !((IDbAccessIdentDataAccess)SourceData.IdentDataAccess).IsMultiInstAccess;
            }
        }
        string IDataBlockAccessor.DataBlockName
        {
            get
            {
                if (!((IDataBlockAccessor)this).UsesDataBlock)
                {
                    throw new InvalidOperationException("This instance does not use a datablock. Ask UsesDataBlock prior to call this method.");
                }
                return ((IDbAccessIdentDataAccess) SourceData.IdentDataAccess).GetDbName();
            }
        }
        IDataBlockInformationProvider IDataBlockAccessor.GetDataBlockInformationProvider()
        {
            if (!((IDataBlockAccessor)this).UsesDataBlock)
            {
                throw new InvalidOperationException("This instance does not use a datablock. Ask UsesDataBlock prior to call this method.");
            }

            IDataBlockInformationProvider provider;
            // The parent is cast to ICodeBlockFunctionalElement and queried by the DB name. A
            // false return is reported as a calculation error rather than returning a null
            // provider.
            if (((ICodeBlockFunctionalElement)ParentElement).GetDataBlockInformationProvider(((IDbAccessIdentDataAccess)SourceData.IdentDataAccess).GetDbName(), out provider))
                return provider;

            throw new FunctionalSignatureCalculationException(
                "A used data block could not be found in the list of failsafe blocks of the current runtimegroup.");
        }

        public override void Visualize(Visualization.IVisualizer visualizer, int level)
        {
            if (visualizer == null)
            {
                throw new ArgumentNullException(nameof(visualizer));
            }

            visualizer.Visualize(this, level);
        }

        /// <summary>
        /// Both F-module answers come from the detector; if the source had no ident, OnInitialize
        /// never initialized it.
        /// </summary>
        public bool UsesFModule
        {
            get { return m_UsedIOModuleDetector.UsesFModule; }
        }
        public IEnumerable<IFModule> UsedFModules
        {
            get { return m_UsedIOModuleDetector.UsedFModules; }
        }
    }
}
