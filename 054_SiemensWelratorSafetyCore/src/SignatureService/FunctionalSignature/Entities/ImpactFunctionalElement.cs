/*
 * Represents an impact, a code-block element that uses a declaring element's ident and borrows
 * that element's ident data access for its type, reference and module answers. The constructor
 * accepts only declaring elements that are ident owners reporting HasIdent, and keeps the
 * declaring element as BaseElement. As a reference object it counts as global for global or simple
 * accesses, is always functionally relevant and is typed ReferenceObject. The I/O usage members
 * report at most one F-module, and only for a simple access to F-periphery.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Interface.FOM;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class ImpactFunctionalElement : IntrinsicFunctionalElement,IReferenceObjectOwner,IIdentOwner,IIOModuleUsage,IIdentBasedFSignatureCalculationDataProvider
    {

        private readonly IIdentDataAccess m_IdentDataAccess;
        public IFunctionalElement BaseElement
        {
            get;
        }

        protected override uint DataType
        {
            // The data type comes from the ident access's common operand type, not from the base
            // element.
            get { return m_IdentDataAccess.CommonOperandType; }
        }

        public ImpactFunctionalElement(ICodeBlockFunctionalElement parent, IFunctionalElement declaringFunctionalElement, IFSignatureFactory fSignatureFactory ) : base(parent, fSignatureFactory)
        {
            if (declaringFunctionalElement == null)
                throw new ArgumentNullException("declaringFunctionalElement");

            // Rejects declaring elements that are not ident owners or have no ident; the message
            // names the offending element.
            if (!(declaringFunctionalElement is IIdentOwner) || !((IIdentOwner) (declaringFunctionalElement)).HasIdent)
                throw new FunctionalSignatureCalculationException("Tried to initialize an impact from the declaring element '" +declaringFunctionalElement.Name + "' that hasn´t got an ident");
            
            this.BaseElement = declaringFunctionalElement;
            // Shared with the declaring element; every ident-based answer below reads this same
            // object.
            this.m_IdentDataAccess = ((IIdentOwner) (declaringFunctionalElement)).IdentDataAccess;
        }

        #region IIdentOwner

        bool IIdentOwner.HasIdent
        {
            get { return this.m_IdentDataAccess != null; }
        }

        IIdentDataAccess IIdentOwner.IdentDataAccess
        {
            get { return m_IdentDataAccess; }
        }

        #endregion

        #region IReferenceObjectOwner

        bool IReferenceObjectOwner.IsGlobal
        {
            get
            {
                // True for either a global or a simple access; any other access kind gives false.
                return this.m_IdentDataAccess.IsGlobalAccess || m_IdentDataAccess.IsSimpleAccess;
            }
        }

        string IReferenceObjectOwner.ReferenceName
        {
            get { return Name; }
        }

        uint IReferenceObjectOwner.ReferencedDataType
        {
            get { return DataType; }
        }

        /// <summary>
        /// Not assigned anywhere in this class; its setter is reachable through
        /// IReferenceObjectOwner.
        /// </summary>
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

        #region IIdentBasedFSignatureCalculationDataProvider

        IIdentDataAccess IIdentBasedFSignatureCalculationDataProvider.GetIdentDataAccess()
        {
            return m_IdentDataAccess;
        }

        #endregion

        #region IVisualizable

        public override void Visualize(IVisualizer visualizer, int level)
        {
            // Uses the visualizer overload without a level, so the level argument is not passed
            // on.
            visualizer.Visualize(this);
        }

        #endregion IVisualizable

        bool IIOModuleUsage.UsesFModule
        {
            // The cast is reached only after IsSimpleAccess is true, because && short-circuits.
            get { return this.m_IdentDataAccess.IsSimpleAccess && ((ISimpleAccessIdentDataAccess) (m_IdentDataAccess)).IsFPeriphery; }
        }

        IEnumerable<IFModule> IIOModuleUsage.UsedFModules
        {
            get
            {
                // Under the same condition as UsesFModule, returns a one-element list holding the
                // simple access's used F-module; otherwise returns an empty sequence.
                return this.m_IdentDataAccess.IsSimpleAccess && ((ISimpleAccessIdentDataAccess)(m_IdentDataAccess)).IsFPeriphery ? new List<IFModule> { ((ISimpleAccessIdentDataAccess)(this.m_IdentDataAccess)).UsedFModule } : Enumerable.Empty<IFModule>();
            }
        }
    }
}
