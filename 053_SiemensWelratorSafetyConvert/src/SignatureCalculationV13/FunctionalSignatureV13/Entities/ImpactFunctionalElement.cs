using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Interface.FOM;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    /// <summary>
    /// Represents a use of an element that has an ident. It takes over the declaring element's
    /// ident data, so it exposes the same identity, data type and access kind.
    /// </summary>
    internal class ImpactFunctionalElement : IntrinsicFunctionalElement, IReferenceObjectOwner, IIdentOwner, IIOModuleUsage
    {
        private readonly IIdentDataAccess m_IdentDataAccess;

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
        /// The declaring element must be an ident owner whose HasIdent is true; otherwise a
        /// calculation exception naming that element is thrown.
        /// </summary>
        public ImpactFunctionalElement(ICodeBlockFunctionalElement parent, IFunctionalElement declaringFunctionalElement, IFSignatureFactory fSignatureFactory)
            : base(parent, fSignatureFactory)
        {
            if (declaringFunctionalElement == null)
                throw new ArgumentNullException("declaringFunctionalElement");

            if (!(declaringFunctionalElement is IIdentOwner) || !((IIdentOwner)declaringFunctionalElement).HasIdent)
                throw new FunctionalSignatureCalculationException("Tried to initialize an impact from the declaring element '" + declaringFunctionalElement.Name + "' that hasn't got an ident");

            BaseElement = declaringFunctionalElement;
            m_IdentDataAccess = ((IIdentOwner)declaringFunctionalElement).IdentDataAccess;
        }

        #region IIdentOwner

        bool IIdentOwner.HasIdent
        {
            get { return m_IdentDataAccess != null; }
        }

        IIdentDataAccess IIdentOwner.IdentDataAccess
        {
            get { return m_IdentDataAccess; }
        }

        #endregion

        #region IReferenceObjectOwner

        /// <summary>
        /// Both global accesses and simple accesses count as global references.
        /// </summary>
        bool IReferenceObjectOwner.IsGlobal
        {
            get { return m_IdentDataAccess.IsGlobalAccess || m_IdentDataAccess.IsSimpleAccess; }
        }

        uint IReferenceObjectOwner.ReferencedDataType
        {
            get { return DataType; }
        }

        IFunctionalElement IReferenceObjectOwner.ReferencedObject { get; set; }

        bool IReferenceObjectOwner.IsFunctionalRelevant
        {
            get { return true; }
        }

        FunctionalElementType IReferenceObjectOwner.GetReferenceObjectType()
        {
            return FunctionalElementType.ReferenceObject;
        }

        #endregion

        public override void Visualize(IVisualizer visualizer, int level)
        {
            visualizer.Visualize(this);
        }

        /// <summary>
        /// Only simple accesses flagged as F-periphery report a module.
        /// </summary>
        bool IIOModuleUsage.UsesFModule
        {
            get { return m_IdentDataAccess.IsSimpleAccess && ((ISimpleAccessIdentDataAccess)m_IdentDataAccess).IsFPeriphery; }
        }

        IEnumerable<IFModule> IIOModuleUsage.UsedFModules
        {
            get
            {
                return m_IdentDataAccess.IsSimpleAccess && ((ISimpleAccessIdentDataAccess)m_IdentDataAccess).IsFPeriphery ? new List<IFModule> { ((ISimpleAccessIdentDataAccess)m_IdentDataAccess).UsedFModule } : Enumerable.Empty<IFModule>();
            }
        }
    }
}
