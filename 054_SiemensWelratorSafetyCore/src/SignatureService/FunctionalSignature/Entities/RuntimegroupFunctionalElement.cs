/*
 * Represents one runtime group, a container of F organisation blocks kept in a sorted dictionary
 * keyed by string. It also holds the group's global references, system blocks, F communications
 * and F-module initialization containers. The calculation interface reads cycle times from the
 * runtime group and safety-mode settings from the disable-safety-mode provider, always passing
 * this group's Runtimegroup. PerformCalculate hands the element to a calculator chosen by its
 * runtime type, and RuntimegroupSignature reads the element signature value.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class RuntimegroupFunctionalElement : BaseContainerFunctionalElement<SortedKeyDictionary<String, IFobFunctionalElement>, String, IFobFunctionalElement>, IRuntimegroupFETree, ISystemBlocksOwner, IRuntimegroupFSignatureCalculationDataProvider, IFSignatureCalculatableElement, IContainerVisualizable
    {
        private readonly IDisableSafetyModeDataProvider m_DisableSafetyModeDataProvider;

        public IFRuntimegroup Runtimegroup
        {
            get; 
        }

        public IGlobalReferenceHandler GlobalReferences
        {
            get;
        }

        public ISystemBlocksHandler SystemBlocks
        {
            get;
        }

        public IFSignatureValue RuntimegroupSignature
        {
            // Reads the ElementSignature entry through GetFElementFSignature on each access;
            // nothing is cached here.
            get { return this.GetFElementFSignature(FSignatureType.ElementSignature).SignatureValue;}
        }

        public IContainerFunctionalElement FCommunications { get; }

        public IContainerFunctionalElement FModuleInitializations { get; }

        /// <summary>
        /// parentElement, fSignatureFactory and elements go to the base constructor without a check
        /// here; every other argument must be non-null.
        /// </summary>
        public RuntimegroupFunctionalElement(IContainerFunctionalElement parentElement, IFRuntimegroup runtimegroup, IGlobalReferenceHandler globalReferenceHandler, ISystemBlocksHandler systemBlocksHandler, IFSignatureFactory fSignatureFactory, IDisableSafetyModeDataProvider disableSafetyModeDataProvider, IContainerFunctionalElement fCommunications, IContainerFunctionalElement fModules, SortedKeyDictionary<string,IFobFunctionalElement> elements)
           : base(parentElement, fSignatureFactory,elements, 7)
        {
            this.Runtimegroup = runtimegroup ?? throw new ArgumentNullException("runtimegroup");
            this.GlobalReferences = globalReferenceHandler ?? throw new ArgumentNullException("globalReferenceHandler");
            this.SystemBlocks = systemBlocksHandler ?? throw new ArgumentNullException("systemBlocksHandler");
            this.m_DisableSafetyModeDataProvider = disableSafetyModeDataProvider ?? throw new ArgumentNullException("disableSafetyModeDataProvider");
            FCommunications = fCommunications ?? throw new ArgumentNullException("fCommunications");
            FModuleInitializations = fModules ?? throw new ArgumentNullException("fModules");
        }

        public void AddFOrganisationBlock(IFobFunctionalElement fElement)
        {
            // Only IFobFunctionalElement children fit, matching the dictionary's value type.
            AddChildElement(fElement);
        }

        #region IRuntimegroupFSignatureCalculationDataProvider

        IEnumerable<IFobFSignatureCalculationDataProvider> IRuntimegroupFSignatureCalculationDataProvider.FOrganisationBlocks
        {
            get
            {
                // The cast is lazy, so a child that does not implement
                // IFobFSignatureCalculationDataProvider throws InvalidCastException only when
                // enumeration reaches it.
                return this.Children.Cast<IFobFSignatureCalculationDataProvider>();
            }
        }

        int IRuntimegroupFSignatureCalculationDataProvider.WarnCycleTime
        {
            get
            {
                // Warning and maximum cycle times pass straight through from the runtime group as
                // ints.
                return this.Runtimegroup.WarningCycletime;
            }
        }

        int IRuntimegroupFSignatureCalculationDataProvider.MaximumCycleTime
        {
            get
            {
                return this.Runtimegroup.MaximumCycletime;
            }
        }

        bool IRuntimegroupFSignatureCalculationDataProvider.HasDisableSafetyModeSupportBlock
        {
            get
            {
                // Answered by the provider for this runtime group; each read calls the provider
                // again.
                return this.m_DisableSafetyModeDataProvider.HasDisableSafetyModeSupportBlock(this.Runtimegroup);
            }
        }

        bool IRuntimegroupFSignatureCalculationDataProvider.IsSafetyModeTimoutActive
        {
            get
            {
                return this.m_DisableSafetyModeDataProvider.IsTimeoutSupported(this.Runtimegroup);
            }
        }

        uint IRuntimegroupFSignatureCalculationDataProvider.DisableSafetyModeTimoutValue
        {
            get
            {
                // Returns the configured timeout value exactly as the provider gives it for this
                // group.
                return this.m_DisableSafetyModeDataProvider.GetConfiguratedTimeoutValue(this.Runtimegroup);
            }
        }
        #endregion

        #region ISystemBlocksOwner

        IContainerFunctionalElement ISystemBlocksOwner.SystemBlocksHandler
        {
            get
            {
                // The as-cast yields null if the system blocks handler is not a container element.
                return this.SystemBlocks as IContainerFunctionalElement;
            }
        }

        #endregion

        #region IFSignatureCalculatableElement

        bool IFSignatureCalculatableElement.PerformCalculate(IFSignatureCalculatorFactory fSignatureCalculatorFactory, FSignatureTypeGroup fSignatureTypeGroup)
        {
            // The calculator is chosen by the runtime type, so a derived class gets the calculator
            // registered for its own type; the result is the calculator's.
            return fSignatureCalculatorFactory.GetCalculator(this.GetType()).Calculate(this,fSignatureTypeGroup);
        }
        #endregion

        #region IContainerVisualizable

        void IContainerVisualizable.VisualizeChildren(IVisualizer visualizer, int level)
        {
            // Visualizes the organisation blocks held as children.
            visualizer.VisualizeChildren(Children, level);
        }

        public override void Visualize(IVisualizer visualizer, int level)
        {
            // The cast selects the visualizer overload for runtime group trees.
            visualizer.Visualize((IRuntimegroupFETree)this, level);
        }
        #endregion
    }
}
