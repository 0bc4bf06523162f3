/*
 * Stands for a data block state access made inside a code block. It acts as a reference object
 * owner, as a data block accessor and as a reporter of F module use. Its identity value and data
 * type come from the ident data access. The data block it uses is resolved by name through the
 * parent code block, which looks up the parent chain. F module use is delegated entirely to the
 * detector passed in. The initial and exit state flags start false and can be set later through
 * IDBState.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal sealed class DBStateImpactFunctionalElement : IntrinsicFunctionalElement,IReferenceObjectOwner,IIOModuleUsage,ISatelliteElement,IIdentOwner
        ,IDBState, IDataBlockAccessor
    {
        /// <summary>
        /// Unlike the declaring element and the detector, this is not null-checked in the
        /// constructor, so HasIdent can be false.
        /// </summary>
        private readonly IIdentDataAccess m_IdentDataAccess;

        private readonly IUsedIOModuleDetector m_UsedIOModuleDetector;

        public IFunctionalElement BaseElement { get; private set; }

        protected override IFSignatureValue IdentityValue
        {
            get { return m_IdentDataAccess.GetIdentityValue(); }
        }

        protected override uint DataType
        {
            get { return m_IdentDataAccess.CommonOperandType; }
        }

        /// <summary>
        /// The state flags are written through the explicit interface because they exist only as
        /// explicit IDBState implementations.
        /// </summary>
        public DBStateImpactFunctionalElement(ICodeBlockFunctionalElement parent, IFunctionalElement declaringFunctionalElement, IIdentDataAccess identDataAccess, IFSignatureFactory fSignatureFactory, IUsedIOModuleDetector usedIoModuleDetector)
            : base(parent, fSignatureFactory)
        {
            ((IDBState)this).IsInitialState = false;
            ((IDBState)this).IsExitState = false;
            if (declaringFunctionalElement == null)
            {
                throw new ArgumentNullException("declaringFunctionalElement");
            }
            if (usedIoModuleDetector == null)
            {
                throw new ArgumentNullException("usedIoModuleDetector");
            }
            BaseElement = declaringFunctionalElement;
            m_IdentDataAccess = identDataAccess;
            m_UsedIOModuleDetector = usedIoModuleDetector;
        }

        #region IDBState members

        bool IDBState.IsInitialState
        {
            get; set;
        }
        bool IDBState.IsExitState
        {
            get; set;
        }

        #endregion

        #region IIdentOwner members

        bool IIdentOwner.HasIdent
        {
            get { return m_IdentDataAccess != null; }
        }

        IIdentDataAccess IIdentOwner.IdentDataAccess
        {
            get
            {
                return m_IdentDataAccess;
            }
        }
        
        #endregion

        /// <summary>
        /// Without ident data this is false. Otherwise the ident data access decides whether the
        /// access is global.
        /// </summary>
        public bool IsGlobal
        {
            get { return m_IdentDataAccess != null ? m_IdentDataAccess.IsGlobalAccess : false; }
        }

        public uint ReferencedDataType
        {
            get { return DataType; }
        }

        public IFunctionalElement ReferencedObject 
        { 
            get; 
            set; 
        }

        public bool IsFunctionalRelevant
        {
            get { return true; }
        }

        /// <summary>
        /// Marks this owner as a data block state reference object rather than a plain reference
        /// object.
        /// </summary>
        public FunctionalElementType GetReferenceObjectType()
        {
            return FunctionalElementType.DBStateReferenceObject;
        }

        #region IDataBlockAccessor members

        /// <summary>
        /// True only when there is ident data, it is a data block access, and it is not a
        /// multi-instance access. The two members below check this first.
        /// </summary>
        bool IDataBlockAccessor.UsesDataBlock
        {
            get 
            { 
                return  ((IIdentOwner)this).HasIdent && 
                        ((IIdentOwner)this).IdentDataAccess is IDbAccessIdentDataAccess && 
                        !((IDbAccessIdentDataAccess)((IIdentOwner)this).IdentDataAccess).IsMultiInstAccess; 
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when UsesDataBlock is false. Otherwise it returns the
        /// name from the data block access.
        /// </summary>
        string IDataBlockAccessor.DataBlockName
        {
            get 
            {
                if (!((IDataBlockAccessor)this).UsesDataBlock)
                {
                    throw new InvalidOperationException("This instance does not use a datablock. Ask UsesDataBlock prior to call this method.");
                }
                return ((IDbAccessIdentDataAccess)((IIdentOwner)this).IdentDataAccess).GetDbName();
            }
        }

        /// <summary>
        /// The parent must be a code block element or the cast throws. The lookup goes up to the F
        /// organisation block, and a data block it cannot find raises
        /// FunctionalSignatureCalculationException.
        /// </summary>
        IDataBlockInformationProvider IDataBlockAccessor.GetDataBlockInformationProvider()
        {
            if (!((IDataBlockAccessor)this).UsesDataBlock)
            {
                throw new InvalidOperationException("This instance does not use a datablock. Ask UsesDataBlock prior to call this method.");
            }
            IDataBlockInformationProvider blockInformationProvider;
            if (((ICodeBlockFunctionalElement)ParentElement).GetDataBlockInformationProvider(((IDbAccessIdentDataAccess)((IIdentOwner)this).IdentDataAccess).GetDbName(), out blockInformationProvider))
            {
                return blockInformationProvider;
            }
            throw new FunctionalSignatureCalculationException("A used data block could not be found in the list of failsafe blocks of the current runtimegroup.");
        }

        #endregion

        /// <summary>
        /// Uses the visualizer overload that takes no level.
        /// </summary>
        public override void Visualize(Visualization.IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this);
        }

        /// <summary>
        /// Both F module members just forward to the detector given at construction.
        /// </summary>
        public bool UsesFModule
        {
            get { return m_UsedIOModuleDetector.UsesFModule; }
        }

        public System.Collections.Generic.IEnumerable<Siemens.Welrator.Safety.Interface.FOM.IFModule> UsedFModules
        {
            get { return m_UsedIOModuleDetector.UsedFModules; }
        }
    }
}
