/*
 * Creates signature part objects by part type. The constructor fills a dictionary that maps each
 * FSignaturePartType to a private creator method. GetFSignaturePart looks up the requested type
 * and invokes its creator with the element and any extra parameters. Every creator casts the
 * element to IFEFSignatureCalculationDataProvider and passes this factory and the signature
 * factory into the new part. The interface and UDT interface creators also fetch a block interface
 * signature calculator and, when debug info is enabled, return a view that wraps the part instead
 * of the part itself.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.IdentitySignatures.BasedOnBlockInterface.Interface;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories
{
    internal class FSignaturePartFactory : IFSignaturePartFactory
    {
        /// <summary>
        /// Built only in the constructor and never changed afterwards. Dictionary.Add throws
        /// ArgumentException on a duplicate key, so each part type can be registered only once.
        /// </summary>
        private readonly IDictionary<FSignaturePartType, Func<IFunctionalElement, object[], IFSignaturePart>> m_CreationMappings;
        /// <summary>
        /// Read only by the interface and UDT interface creators, to decide whether they return the
        /// raw part or a view of it.
        /// </summary>
        private readonly bool m_GenerateWithDebugInfo;
        /// <summary>
        /// Not null-checked. It is dereferenced only when m_GenerateWithDebugInfo is true, inside
        /// the two interface creators.
        /// </summary>
        private readonly IFunctionalSignatureElementViewProvider m_FunctionalSignatureElementViewProvider;

        /// <summary>
        /// The factory that supplies SignatureFactory and the block interface calculators used by
        /// the creators below.
        /// </summary>
        public IFunctionalSignatureBlFactory FunctionalSignatureBlFactory { get; }

        /// <summary>
        /// Evaluated on every access, so each created part triggers a new GetFSignatureFactory
        /// call. Whether that call returns the same instance each time depends on the BL factory.
        /// </summary>
        private IFSignatureFactory SignatureFactory => FunctionalSignatureBlFactory.GetFSignatureFactory();

        /// <summary>
        /// Only functionalSignatureBlFactory is null-checked. The view provider may be null as long
        /// as debug info is off.
        /// </summary>
        public FSignaturePartFactory(IFunctionalSignatureBlFactory functionalSignatureBlFactory, bool generateWithDebugInfo, IFunctionalSignatureElementViewProvider functionalSignatureElementViewProvider)
        {
            if (functionalSignatureBlFactory == null)
            {
                throw new ArgumentNullException(nameof(functionalSignatureBlFactory));
            }

            FunctionalSignatureBlFactory = functionalSignatureBlFactory;
            m_GenerateWithDebugInfo = generateWithDebugInfo;
            m_FunctionalSignatureElementViewProvider = functionalSignatureElementViewProvider;

            // To support a new part type, write a creator method and register it here. An
            // unregistered type makes GetFSignaturePart throw, even if a matching part class
            // exists.
            m_CreationMappings = new Dictionary<FSignaturePartType, Func<IFunctionalElement, object[], IFSignaturePart>>();
            m_CreationMappings.Add(FSignaturePartType.DataType, GetDataTypePart);
            m_CreationMappings.Add(FSignaturePartType.ElementType, GetElementTypePart);
            m_CreationMappings.Add(FSignaturePartType.NegationProperty, GetNegationPropertyPart);

            m_CreationMappings.Add(FSignaturePartType.ParentRefPosition, GetParentRefPositionPart);
            m_CreationMappings.Add(FSignaturePartType.LocalRefPosition, GetLocalRefPositionPart);

            m_CreationMappings.Add(FSignaturePartType.IdentityValue, GetIdentityPart);

            m_CreationMappings.Add(FSignaturePartType.SignatureList, GetSignatureListPart);
            m_CreationMappings.Add(FSignaturePartType.ImpactList, GetImpactListPart);

            m_CreationMappings.Add(FSignaturePartType.Interface, GetInterfacePart);

            m_CreationMappings.Add(FSignaturePartType.ReferenceResolution, GetReferenceResolutionPart);

            m_CreationMappings.Add(FSignaturePartType.ConcreteSignature, GetConcreteSignaturePart);
            m_CreationMappings.Add(FSignaturePartType.SystemIdentityValue, GetSystemIdentitySignaturePart);

            m_CreationMappings.Add(FSignaturePartType.RuntimegroupProperties, GetRuntimegroupPropertiesPart);
            m_CreationMappings.Add(FSignaturePartType.FOBProperties, GetFobPropertiesPart);
            m_CreationMappings.Add(FSignaturePartType.JumpProperties, GetJumpPropertiesPart);
            m_CreationMappings.Add(FSignaturePartType.LabelAssignedElements, GetLabelAssignedElementsPart);
            m_CreationMappings.Add(FSignaturePartType.PropagationSignature, GetPropagationSignaturePart);
            m_CreationMappings.Add(FSignaturePartType.UdtInterface, GetUdtInterfacePart);
            m_CreationMappings.Add(FSignaturePartType.LibBlockIdentifier, GetLibBlockIdentifierPart);
            m_CreationMappings.Add(FSignaturePartType.Operator, GetOperatorPart);
            m_CreationMappings.Add(FSignaturePartType.OperandData, GetOperandDataPart);
        }

        /// <summary>
        /// This is an explicit interface implementation, so it can be called only through an
        /// IFSignaturePartFactory reference. additionalParams is forwarded unchanged. Only the
        /// parent reference position and reference resolution creators read it, and all the others
        /// ignore it. For example, GetFSignaturePart(ReferenceResolution, element,
        /// FSignaturePartType.DataType) builds a reference resolution part whose criteria is
        /// DataType.
        /// </summary>
        IFSignaturePart IFSignaturePartFactory.GetFSignaturePart(FSignaturePartType fSignaturePartType, IFunctionalElement concerningElement, params object[] additionalParams)
        {
            if (m_CreationMappings.ContainsKey(fSignaturePartType))
            {
                return m_CreationMappings[fSignaturePartType].Invoke(concerningElement, additionalParams);
            }

            // Reached for any enum value that has no entry in m_CreationMappings.
            throw new FunctionalSignatureCalculationException("A given signatureparttype was not defined to be creatable by the factory.");
        }

        /// <summary>
        /// Like most creators here, this one ignores the extra parameters and uses a direct cast.
        /// An element that does not implement IFEFSignatureCalculationDataProvider throws
        /// InvalidCastException, while a null element passes the cast as null.
        /// </summary>
        private IFSignaturePart GetDataTypePart(IFunctionalElement concerningElement, object[] additionals)
        {
            return new FSignaturePartDataType(
                                               this,
                                               SignatureFactory,
                                               (IFEFSignatureCalculationDataProvider)concerningElement);
        }

        private IFSignaturePart GetElementTypePart(IFunctionalElement concerningElement, object[] additionals)
        {
            return new FSignaturePartElementType(
                                                  this,
                                                  SignatureFactory,
                                                  (IFEFSignatureCalculationDataProvider)concerningElement);
        }

        private IFSignaturePart GetNegationPropertyPart(IFunctionalElement concerningElement, object[] additionals)
        {
            return new FSignaturePartNegationProperty(
                                                       this,
                                                       SignatureFactory,
                                                       (IFEFSignatureCalculationDataProvider)concerningElement);
        }

        /// <summary>
        /// Expects the first extra parameter to be the reference handler passed to the new part.
        /// </summary>
        private IFSignaturePart GetParentRefPositionPart(IFunctionalElement concerningElement, object[] additionals)
        {
            // The as cast yields null for a value that is not an IReferenceHandler, so a wrong
            // type does not throw here. With an empty array, indexing element 0 throws
            // IndexOutOfRangeException, because this creator has no length check.
            var referenceHandler = additionals[0] as IReferenceHandler;
            return new FSignaturePartParentReferencePosition(
                                                              this,
                                                              SignatureFactory,
                                                              (IFEFSignatureCalculationDataProvider)concerningElement,
                                                              referenceHandler);
        }

        private IFSignaturePart GetLocalRefPositionPart(IFunctionalElement concerningElement, object[] additionals)
        {
            return new FSignaturePartLocalReferencePosition(
                                                             this,
                                                             SignatureFactory,
                                                             (IFEFSignatureCalculationDataProvider)concerningElement);
        }

        private IFSignaturePart GetImpactListPart(IFunctionalElement concerningElement, object[] additionals)
        {
            return new FSignaturePartImpactList(
                                                 this,
                                                 SignatureFactory,
                                                 (IFEFSignatureCalculationDataProvider)concerningElement);
        }

        private IFSignaturePart GetSignatureListPart(IFunctionalElement concerningElement, object[] additionals)
        {
            return new FSignaturePartSignatureList(
                                                    this,
                                                    SignatureFactory,
                                                    (IFEFSignatureCalculationDataProvider)concerningElement);
        }

        private IFSignaturePart GetIdentityPart(IFunctionalElement concerningElement, object[] additionals)
        {
            return new FSignaturePartIdentityValue(
                                                      this,
                                                      SignatureFactory,
                                                      (IFEFSignatureCalculationDataProvider)concerningElement);
        }

        /// <summary>
        /// Builds the block interface part from a calculator that the BL factory supplies on each
        /// call.
        /// </summary>
        private IFSignaturePart GetInterfacePart(IFunctionalElement concerningElement, object[] additionals)
        {
            // The same calculator object is passed twice, once as the calculator and once cast to
            // IPartValueElementsContainer. The object the BL factory returns must implement both
            // interfaces, or the second cast throws InvalidCastException.
            var blockInterfaceSignatureCalculator = FunctionalSignatureBlFactory.GetBlockInterfaceSignatureCalculator();

            var part = new FSignaturePartBlockInterface(
                                                         this,
                                                         SignatureFactory,
                                                         (IFEFSignatureCalculationDataProvider)concerningElement,
                                                         blockInterfaceSignatureCalculator,
                                                         (IPartValueElementsContainer)blockInterfaceSignatureCalculator);

            // With debug info on, the object from CreateViewFor is cast to IFSignaturePart, so the
            // view provider must return something implementing that interface. The caller then
            // receives the view rather than the bare part.
            if (m_GenerateWithDebugInfo)
            {
                return (IFSignaturePart)m_FunctionalSignatureElementViewProvider.CreateViewFor(part);
            }
            else
            {
                return part;
            }
        }

        private IFSignaturePart GetReferenceResolutionPart(IFunctionalElement concerningElement, object[] additionals)
        {
            // Exactly one extra parameter is required. Zero or several parameters throw before any
            // cast is attempted.
            if (additionals.Length != 1)
            {
                throw new FunctionalSignatureCalculationException("ReferenceResolutionParts needs an SignaturePartType as resolution criteria");
            }
            // This is an unboxing cast, so a value that is not an enum or integer, such as a
            // string, throws InvalidCastException. The resulting part type is stored in the new
            // part as its resolution criteria.
            var criteria = (FSignaturePartType)additionals[0];

            return new FSignaturePartReferenceResolution(
                                                          this,
                                                          SignatureFactory,
                                                          (IFEFSignatureCalculationDataProvider)concerningElement,
                                                          criteria);
        }

        private IFSignaturePart GetConcreteSignaturePart(IFunctionalElement concerningElement, object[] additionals)
        {
            return new FSignaturePartConcreteSignature(
                                                        this,
                                                        SignatureFactory,
                                                        (IFEFSignatureCalculationDataProvider)concerningElement);
        }

        private IFSignaturePart GetSystemIdentitySignaturePart(IFunctionalElement concerningElement, object[] additionals)
        {
            return new FSignaturePartSystemIdentityValue(
                                                          this,
                                                          SignatureFactory,
                                                          (IFEFSignatureCalculationDataProvider)concerningElement);
        }

        private IFSignaturePart GetRuntimegroupPropertiesPart(IFunctionalElement concerningElement, object[] additionals)
        {
            return new FSignaturePartRuntimegroupProperties(
                                                             this,
                                                             SignatureFactory,
                                                             (IFEFSignatureCalculationDataProvider)concerningElement);
        }

        private IFSignaturePart GetFobPropertiesPart(IFunctionalElement concerningElement, object[] additionals)
        {
            return new FSignaturePartFobProperties(
                                                    this,
                                                    SignatureFactory,
                                                    (IFEFSignatureCalculationDataProvider)concerningElement);
        }

        /// <summary>
        /// The JumpProperties part type is served by FSignaturePartJumpTarget, whose name differs
        /// from the enum value.
        /// </summary>
        private IFSignaturePart GetJumpPropertiesPart(IFunctionalElement concerningElement, object[] additionals)
        {
            return new FSignaturePartJumpTarget(
                                                 this,
                                                 SignatureFactory,
                                                 (IFEFSignatureCalculationDataProvider)concerningElement);
        }

        private IFSignaturePart GetLabelAssignedElementsPart(IFunctionalElement concerningElement, object[] additionals)
        {
            return new FSignaturePartLabelAssignedElements(
                                                            this,
                                                            SignatureFactory,
                                                            (IFEFSignatureCalculationDataProvider)concerningElement);
        }

        private IFSignaturePart GetPropagationSignaturePart(IFunctionalElement concerningElement, object[] additionals)
        {
            return new FSignaturePartPropagationSignature(
                                                           this,
                                                           SignatureFactory,
                                                           (IFEFSignatureCalculationDataProvider)concerningElement);
        }

        /// <summary>
        /// Builds the UDT interface part. Unlike the block interface creator, it receives the block
        /// interface calculator factory as well as a calculator, and it does not cast the
        /// calculator to IPartValueElementsContainer.
        /// </summary>
        private IFSignaturePart GetUdtInterfacePart(IFunctionalElement concerningElement, object[] additionals)
        {
            // A calculator is requested from the BL factory on every call. The calculator factory
            // is requested separately in the constructor call below.
            var blockInterfaceSignatureCalculator = FunctionalSignatureBlFactory.GetBlockInterfaceSignatureCalculator();

            var part = new FSignaturePartUdtInterface(
                                                       this,
                                                       SignatureFactory,
                                                       (IFEFSignatureCalculationDataProvider)concerningElement,
                                                       FunctionalSignatureBlFactory.GetBlockInterfaceSignatureCalculatorFactory(),
                                                       blockInterfaceSignatureCalculator);

            // Uses the same debug wrapping as the block interface creator, so the view provider
            // must again return an IFSignaturePart.
            if (m_GenerateWithDebugInfo)
            {
                return (IFSignaturePart)m_FunctionalSignatureElementViewProvider.CreateViewFor(part);
            }
            else
            {
                return part;
            }
        }

        /// <summary>
        /// Ignores the extra parameters and builds the library block identifier part from the cast
        /// element alone.
        /// </summary>
        private IFSignaturePart GetLibBlockIdentifierPart(IFunctionalElement concerningElement, object[] additionals)
        {
            return new FSignaturePartLibBlockIdentifier(
                                                         this,
                                                         SignatureFactory,
                                                         (IFEFSignatureCalculationDataProvider)concerningElement);
        }

        /// <summary>
        /// Ignores the extra parameters. It is registered under FSignaturePartType.Operator.
        /// </summary>
        private IFSignaturePart GetOperatorPart(IFunctionalElement concerningElement, object[] additionals)
        {
            return new FSignaturePartOperator(
                                               this,
                                               SignatureFactory,
                                               (IFEFSignatureCalculationDataProvider)concerningElement);
        }

        /// <summary>
        /// The last registered creator. Like the others without extra inputs, it depends only on
        /// the element cast and the signature factory.
        /// </summary>
        private IFSignaturePart GetOperandDataPart(IFunctionalElement concerningElement, object[] additionals)
        {
            return new FSignaturePartOperandData(
                                                  this,
                                                  SignatureFactory,
                                                  (IFEFSignatureCalculationDataProvider)concerningElement);
        }
    }
}
