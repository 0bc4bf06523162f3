/*
 * Builds signature-part objects for functional elements by looking up a creation delegate keyed by
 * FSignaturePartType. The constructor fills a dictionary with one delegate per built-in part type.
 * Most delegates cast the element to a data-provider interface and construct the part directly,
 * while a few route to private helpers that read extra parameters or pick a variant. Extension
 * plugins then add or override entries. GetFSignaturePart dispatches on the requested type, and
 * the interface parts can come back wrapped in a debug view when the debug flag was set at
 * construction.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories
{
    /// <summary>
    /// FSignaturePartFactory
    /// </summary>
    internal class FSignaturePartFactory : IFSignaturePartFactory
    {
        /// <summary>
        /// Maps each part type to a delegate that takes the concerning element and the caller's
        /// additional parameters array. Built-in keys are registered with Add, so a duplicate there
        /// would throw ArgumentException, while plugin entries are written through the indexer and
        /// replace existing ones.
        /// </summary>
        private readonly IDictionary<FSignaturePartType, Func<IFunctionalElement, object[], IFSignaturePart>> m_CreationMappings;

        /// <summary>
        /// Fixed at construction and read only by GetInterfacePart and GetUdtInterfacePart, which
        /// return a view wrapper instead of the bare part when it is true.
        /// </summary>
        private readonly bool m_GenerateWithDebugInfo;

        /// <summary>
        /// Not null-checked; it is dereferenced only when the debug flag is true, so a null
        /// provider works as long as debug generation is off.
        /// </summary>
        private readonly IFunctionalSignatureElementViewProvider m_FunctionalSignatureElementViewProvider;

        /// <summary>
        /// Enumerated once, in the constructor, to collect extra creation mappings; the collection
        /// is not kept in use afterwards.
        /// </summary>
        private readonly IEnumerable<IFunctionalSignatureExtensionPlugin> m_ExtensionPlugins;

        public IFunctionalSignatureBlFactory FunctionalSignatureBlFactory { get; }

        /// <summary>
        /// Re-fetched from the BL factory on every access, and the creation lambdas capture this
        /// rather than the factory, so each part gets whatever GetFSignatureFactory returns at the
        /// moment the part is created.
        /// </summary>
        private IFSignatureFactory SignatureFactory { get { return FunctionalSignatureBlFactory.GetFSignatureFactory(); } }

        public FSignaturePartFactory(IFunctionalSignatureBlFactory functionalSignatureBlFactory, bool generateWithDebugInfo, IFunctionalSignatureElementViewProvider functionalSignatureElementViewProvider, IEnumerable<IFunctionalSignatureExtensionPlugin> extensionPlugins)
        {
            // Only this argument is null-checked, because the SignatureFactory property and
            // several creation delegates depend on it.
            FunctionalSignatureBlFactory = functionalSignatureBlFactory ?? throw new ArgumentNullException("functionalSignatureBlFactory");
            m_GenerateWithDebugInfo = generateWithDebugInfo;
            m_FunctionalSignatureElementViewProvider = functionalSignatureElementViewProvider;
            m_ExtensionPlugins = extensionPlugins;

            // Each built-in part type is registered exactly once below; repeating a key with Add
            // would make the constructor throw.
            m_CreationMappings = new Dictionary<FSignaturePartType, Func<IFunctionalElement, object[], IFSignaturePart>>();
            // Typical pattern: the args array is ignored and the element is cast to the provider
            // interface the part needs; an element that does not implement it throws
            // InvalidCastException when the part is requested, not here.
            m_CreationMappings.Add(FSignaturePartType.DataType, (element, args) => (IFSignaturePart)new FSignaturePartDataType(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.ElementType, (element, args) => (IFSignaturePart)new FSignaturePartElementType(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.NegationProperty, (element, args) => (IFSignaturePart)new FSignaturePartNegationProperty(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            // Method groups such as this one convert to the same delegate type and are used where
            // the part needs values from the additional parameters or extra setup.
            m_CreationMappings.Add(FSignaturePartType.ParentRefPosition, GetParentRefPositionPart);
            m_CreationMappings.Add(FSignaturePartType.LocalRefPosition, (element, args) => (IFSignaturePart)new FSignaturePartLocalReferencePosition(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.IdentityValue, (element, args) => (IFSignaturePart)new FSignaturePartIdentityValue(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.SignatureList, GetSignatureListPart);
            m_CreationMappings.Add(FSignaturePartType.ImpactList, (element, args) => (IFSignaturePart)new FSignaturePartImpactList(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.Interface, GetInterfacePart);
            m_CreationMappings.Add(FSignaturePartType.ReferenceResolution, GetReferenceResolutionPart);
            m_CreationMappings.Add(FSignaturePartType.ConcreteSignature, (element, args) => (IFSignaturePart)new FSignaturePartConcreteSignature(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.SystemIdentityValue, (element, args) => (IFSignaturePart)new FSignaturePartSystemIdentityValue(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.RuntimegroupProperties, (element, args) => (IFSignaturePart)new FSignaturePartRuntimegroupProperties(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.RuntimegroupSystemProperties, (element, args) => (IFSignaturePart)new FSignaturePartRuntimegroupSystemProperties(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.FOBProperties, (element, args) => (IFSignaturePart)new FSignaturePartFobProperties(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.JumpProperties, (element, args) => (IFSignaturePart)new FSignaturePartJumpTarget(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.LabelAssignedElements, (element, args) => (IFSignaturePart)new FSignaturePartLabelAssignedElements(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.PropagationSignature, (element, args) => (IFSignaturePart)new FSignaturePartPropagationSignature(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.CompileSignatureExpectationData, GetCompileSignatureExpectationData);
            m_CreationMappings.Add(FSignaturePartType.CompileSignatureStartValue, (element, args) => (IFSignaturePart)new FSignaturePartCompileSignatureStartValue(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.UdtInterface, GetUdtInterfacePart);
            m_CreationMappings.Add(FSignaturePartType.LibBlockIdentifier, (element, args) => (IFSignaturePart)new FSignaturePartLibBlockIdentifier(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.Operator, (element, args) => (IFSignaturePart)new FSignaturePartOperator(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.OperandData, (element, args) => (IFSignaturePart)new FSignaturePartOperandData(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.CalleeParameterIdentity, GetCalleeParameterIdentityPart);
            m_CreationMappings.Add(FSignaturePartType.SystemHardwareSignature, (element, args) => (IFSignaturePart)new FSignaturePartSHS(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.ModuleDriverHWData, (element, args) => (IFSignaturePart)new FSignaturePartModuleDriverHwData(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            // The element is cast to the ident-based provider here instead of the FEF provider, so
            // callers must pass an element that implements that interface for this type.
            m_CreationMappings.Add(FSignaturePartType.IdentIdentity, (element, args) => (IFSignaturePart)new FSignaturePartIdentIdentity(this, SignatureFactory, (IIdentBasedFSignatureCalculationDataProvider)element));
            // The lib identifier accessor is fetched from the BL factory on each creation, not
            // once at construction.
            m_CreationMappings.Add(FSignaturePartType.LibBlockFunctionalSignature, (element, args) => (IFSignaturePart)new FSignaturePartLibBlockFunctionalSignature(this, SignatureFactory, (IIdentBasedFSignatureCalculationDataProvider)element, FunctionalSignatureBlFactory.GetLibIdentifierAccessor()));
            // The by-display-name variant casts to the block-based provider, unlike the
            // ident-based cast used for LibBlockFunctionalSignature.
            m_CreationMappings.Add(FSignaturePartType.LibBlockFunctionalSignatureByDisplayName, (element, args) => (IFSignaturePart)new FSignaturePartLibBlockFunctionalSignatureBlockBased(this, SignatureFactory, (IBlockFSignatureCalculationDataProvider)element, FunctionalSignatureBlFactory.GetLibIdentifierAccessor()));
            m_CreationMappings.Add(FSignaturePartType.LibBlockVersionGuid, (element, args) => (IFSignaturePart)new FSignaturePartLibBlockVersionGuid(this, SignatureFactory, (IIdentBasedFSignatureCalculationDataProvider)element, FunctionalSignatureBlFactory.GetLibIdentifierAccessor()));
            // Macro parts require an element that implements the attributed FEF provider
            // interface.
            m_CreationMappings.Add(FSignaturePartType.MacroFunctionalSignature, (element, args) => (IFSignaturePart)new FSignaturePartMacroFunctionalSignature(this, SignatureFactory, (IAttributedFEFSignatureCalculationDataProvider)element, FunctionalSignatureBlFactory.GetLibIdentifierAccessor()));
            m_CreationMappings.Add(FSignaturePartType.MacroVersionGuid, (element, args) => (IFSignaturePart)new FSignaturePartMacroVersionGuid(this, SignatureFactory, (IAttributedFEFSignatureCalculationDataProvider)element, FunctionalSignatureBlFactory.GetLibIdentifierAccessor()));
            m_CreationMappings.Add(FSignaturePartType.PlainBlockName, (element, args) => (IFSignaturePart)new FSignaturePartPlainBlockName(this, SignatureFactory, (IBlockFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.BlockName, (element, args) => (IFSignaturePart)new FSignaturePartBlockName(this, SignatureFactory, (IBlockFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.FElementName, (element, args) => (IFSignaturePart)new FSignaturePartFElementName(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            // Restored identity parts take the restored-element provider, so an ordinary FEF
            // element passed with this type fails the cast.
            m_CreationMappings.Add(FSignaturePartType.RestoredIdentity, (element, args) => (IFSignaturePart)new FSignaturePartRestoredIdentityValue(this, SignatureFactory, (IRestoredElementSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.RestoredSystemIdentity, (element, args) => (IFSignaturePart)new FSignaturePartRestoredSystemIdentityValue(this, SignatureFactory, (IRestoredElementSignatureCalculationDataProvider)element));

            m_CreationMappings.Add(FSignaturePartType.CommunicationAddressData, (element, args) => (IFSignaturePart)new FSignaturePartFCommAddressData(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.CommunicationPropertiesData, GetCommPropertiesPart);
            m_CreationMappings.Add(FSignaturePartType.CommunicationSystemPropertiesData, (element, args) => (IFSignaturePart)new FSignaturePartFCommSystemPropertiesData(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));
            m_CreationMappings.Add(FSignaturePartType.ModuleDriverInitData, (element, args) => (IFSignaturePart)new FSignaturePartFModuleInitData(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)element));

            // Runs after all built-in registrations so that plugin mappings written through the
            // indexer can replace a built-in entry for the same type.
            AddCreationMappingsFromExtensionPlugins();
        }

        private void AddCreationMappingsFromExtensionPlugins()
        {
            // The context gets the BL factory and null as its second argument; plugins building
            // mappings must therefore cope with that value being null.
            IFunctionalSignatureExtensionContext context = new FunctionalSignatureExtensionContext(this.FunctionalSignatureBlFactory, null);
            // For every plugin, every plain extension supplies a mapping plugin whose tuples give
            // the part type (Item1) and its delegate (Item2). Assignment is last-write-wins: if
            // two plugins map the same type, the one enumerated later is kept, and either replaces
            // any built-in delegate.
            m_ExtensionPlugins.ForEach(t => t.PlainFunctionalSignatureExtension.ForEach(e => e.GetFSignaturePartCreationMappingsPlugin(context)
                                                                                              .FSignaturePartCreationMappings.ForEach(m => this.m_CreationMappings[m.Item1] = m.Item2)));
        }

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an
        /// IFSignaturePartFactory reference. With no extra arguments, params yields an empty array,
        /// which the helpers' Length checks and index accesses rely on. Each call builds a new part
        /// through the mapped delegate.
        /// </summary>
        IFSignaturePart IFSignaturePartFactory.GetFSignaturePart(FSignaturePartType fSignaturePartType, IFunctionalElement concerningElement, params object[] additionalParams)
        {
            // An unregistered type, neither built in nor supplied by a plugin, falls through to
            // the exception below instead of returning null.
            if (m_CreationMappings.ContainsKey(fSignaturePartType))
            {
                return m_CreationMappings[fSignaturePartType](concerningElement, additionalParams);
            }
            throw new FunctionalSignatureCalculationException("A given signatureparttype was not defined to be creatable by the factory.");
        }

        #region Specific Creations

        private IFSignaturePart GetParentRefPositionPart(IFunctionalElement concerningElement, object[] additionals)
        {
            // Requires at least one additional parameter, since an empty array throws
            // IndexOutOfRangeException. A first argument of the wrong type becomes null through as
            // and is passed on to the part without complaint.
            IReferenceHandler referenceHandler = additionals[0] as IReferenceHandler;            
            return (IFSignaturePart)new FSignaturePartParentReferencePosition(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)concerningElement, referenceHandler);
        }

        private IFSignaturePart GetInterfacePart(IFunctionalElement concerningElement, object[] additionals)
        {
            // The same calculator instance is passed twice, once as the calculator and once cast
            // to IPartValueElementsContainer, so a calculator not implementing that container
            // interface throws InvalidCastException.
            var interfaceCalculator = FunctionalSignatureBlFactory.GetBlockInterfaceSignatureCalculator();
            var signaturePart = new FSignaturePartBlockInterface(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)concerningElement, interfaceCalculator, (IPartValueElementsContainer)interfaceCalculator);
            if (m_GenerateWithDebugInfo)
            {
                // In debug mode the caller receives the provider's view instead of the part
                // itself; the cast back to IFSignaturePart throws if the view does not implement
                // it.
                return (IFSignaturePart)m_FunctionalSignatureElementViewProvider.CreateViewFor(signaturePart);
            }

            return signaturePart;
        }

        private IFSignaturePart GetReferenceResolutionPart(IFunctionalElement concerningElement, object[] additionals)
        {
            // Exactly one parameter is accepted, so both zero and two or more arguments are
            // rejected.
            if (additionals.Length != 1)
            {
                throw new FunctionalSignatureCalculationException("ReferenceResolutionParts needs an SignaturePartType as resolution criteria");
            }

            // Unboxing cast: the single argument must hold a FSignaturePartType value, and an
            // unrelated type such as a string throws InvalidCastException.
            FSignaturePartType resolutionCriteria = (FSignaturePartType)additionals[0];
            return new FSignaturePartReferenceResolution(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)concerningElement, resolutionCriteria);
        }

        private IFSignaturePart GetCompileSignatureExpectationData(IFunctionalElement concerningElement, object[] additionals)
        {
            // Exactly two parameters are required, in order: expectation data element, then
            // position.
            if (additionals.Length != 2)
            {
                throw new FunctionalSignatureCalculationException("CompileSignatureExpectationData needs two additional parameter");
            }
            // Soft cast: a first argument of another type yields null and is handed to the part
            // unchanged.
            var codeBlockExpectationDataElement = additionals[0] as Siemens.Welrator.Safety.Interface.Compiler.Plus.CompileSignature.ICodeBlockExpectationDataElement;
            // Unboxing requires a boxed int, so passing a long or uint position, for example 3L,
            // throws InvalidCastException.
            var expectationDataPosition = (int)additionals[1];
            return new FSignaturePartExpectationData(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)concerningElement, codeBlockExpectationDataElement, expectationDataPosition);
        }

        private IFSignaturePart GetUdtInterfacePart(IFunctionalElement concerningElement, object[] additionals)
        {
            var interfaceCalculator = FunctionalSignatureBlFactory.GetBlockInterfaceSignatureCalculator();
            IFSignaturePart signaturePart;

            // The variant is chosen per call from the static current calculation version: V1
            // yields the V1 part, and every other version value yields the V2 part.
            if (FSignatureCalculationVersion.CurrentVersion == FunctionalSignatureVersion.V1)
            {
                signaturePart = new FSignaturePartUdtInterfaceV1(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)concerningElement, FunctionalSignatureBlFactory.GetBlockInterfaceSignatureCalculatorFactory(), interfaceCalculator);
            }
            else
            {
                signaturePart = new FSignaturePartUdtInterfaceV2(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)concerningElement, FunctionalSignatureBlFactory.GetBlockInterfaceSignatureCalculatorFactory(), interfaceCalculator);
            }

            // Same debug wrapping as GetInterfacePart, applied after whichever version was chosen.
            if (m_GenerateWithDebugInfo)
            {
                return (IFSignaturePart)m_FunctionalSignatureElementViewProvider.CreateViewFor(signaturePart);
            }

            return signaturePart;
        }

        private IFSignaturePart GetCommPropertiesPart(IFunctionalElement concerningElement, object[] additionals)
        {
            // Unlike the interface and UDT interface parts, this part is never wrapped in a debug
            // view, whatever the debug flag says.
            var interfaceCalculator = FunctionalSignatureBlFactory.GetBlockInterfaceSignatureCalculator();
            return new FSignaturePartFCommPropertiesData(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)concerningElement, FunctionalSignatureBlFactory.GetBlockInterfaceSignatureCalculatorFactory(), interfaceCalculator);
        }

        private IFSignaturePart GetCalleeParameterIdentityPart(IFunctionalElement concerningElement, object[] additionals)
        {
            // Exactly two parameters are required, in order: callee block name, then interface
            // version.
            if (additionals.Length != 2)
            {
                throw new FunctionalSignatureCalculationException("CalleeParameterIdentityPart needs two additional parameter");
            }

            // A non-string first argument becomes null through as rather than throwing.
            string calleeBlockName = additionals[0] as string;
            // Unboxing requires a boxed uint, so a plain int literal such as 3 throws
            // InvalidCastException and callers must pass 3u.
            uint interfaceVersion = (uint)additionals[1];
            return new FSignaturePartCalleeParameterIdentity(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)concerningElement, calleeBlockName, interfaceVersion);
        }

        private IFSignaturePart GetSignatureListPart(IFunctionalElement concerningElement, object[] additionals)
        {
            // The recursive flag is optional and defaults to false. It is read only when the first
            // parameter is a bool, so a first argument such as the string "true" is silently
            // treated as false, and any further parameters are ignored.
            bool recursive = false;
            if (additionals.Length > 0 && additionals[0] is bool)
            {
                recursive = (bool)additionals[0];
            }
            return new FSignaturePartSignatureList(this, SignatureFactory, (IFEFSignatureCalculationDataProvider)concerningElement, recursive);
        }

        #endregion
    }    
}
