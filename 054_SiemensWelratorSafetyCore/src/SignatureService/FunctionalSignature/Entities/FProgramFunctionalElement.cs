/*
 * Forms the root of the functional-element tree for an F-program. It holds runtimegroup trees
 * keyed by string, along with the system blocks, the IO wirings and two hardware signature
 * accessors. Signature calculation is delegated to a calculator that the factory chooses by
 * runtime type. The hardware signatures and debug data are forwarded to the accessors without
 * caching. The calculated signatures are created on first access and reused after that.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.Functional;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.HardwareData.System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
    internal class FProgramFunctionalElement : BaseContainerFunctionalElement<OrderedKeyDictionary<string, IRuntimegroupFETree>, string, IRuntimegroupFETree>, IFProgramFETree,
        IContainerVisualizable, IDebugDataProvider, IFProgramFSignatureCalculationDataProvider, IFSignatureCalculatableElement,
        IModuleDriverHwDataProvider, IShsDataProvider, ISystemBlocksOwner
    {
        /// <summary>
        /// Created lazily by CalculatedSignatures and kept for the lifetime of this element.
        /// </summary>
        private ICalculatedSignatures m_CalculatedSignatures;
        private readonly ISystemHardwareSignatureAccessor m_SystemHardwareSignatureAccessor;
        private readonly IFunctionalHardwareSignatureAccessor m_FunctionalHardwareSignatureAccessor;

        /// <summary>
        /// Passes null as the parent, making this element the root. The four dependencies are
        /// checked for null, but elementDictionary goes to the base unchecked.
        /// </summary>
        public FProgramFunctionalElement(ISystemBlocksHandler systemBlocksHandler, IContainerFunctionalElement ioWirings,
            ISystemHardwareSignatureAccessor systemHardwareSignatureAccessor,
            IFSignatureFactory fSignatureFactory, IFunctionalHardwareSignatureAccessor functionalHardwareSignatureAccessor,
            IHybridDictionary<string, IRuntimegroupFETree> elementDictionary) : base(null, fSignatureFactory, elementDictionary, 7)
        {
            if (systemBlocksHandler == null)
            {
                throw new ArgumentNullException(nameof(systemBlocksHandler));
            }
            if (systemHardwareSignatureAccessor == null)
            {
                throw new ArgumentNullException(nameof(systemHardwareSignatureAccessor));
            }
            if (functionalHardwareSignatureAccessor == null)
            {
                throw new ArgumentNullException(nameof(functionalHardwareSignatureAccessor));
            }
            if (ioWirings == null)
            {
                throw new ArgumentNullException(nameof(ioWirings));
            }

            SystemBlocks = systemBlocksHandler;
            IoWirings = ioWirings;
            m_SystemHardwareSignatureAccessor = systemHardwareSignatureAccessor;
            m_FunctionalHardwareSignatureAccessor = functionalHardwareSignatureAccessor;
        }

        /// <summary>
        /// Gets the system blocks.
        /// </summary>
        /// <value>
        /// The system blocks.
        /// </value>
        public ISystemBlocksHandler SystemBlocks { get; }

        /// <summary>
        /// Gets the io wirings.
        /// </summary>
        /// <value>
        /// The io wirings.
        /// </value>
        public IContainerFunctionalElement IoWirings { get; }

        /// <summary>
        /// Gets the calculated signatures.
        /// </summary>
        /// <value>
        /// The calculated signatures.
        /// </value>
        public ICalculatedSignatures CalculatedSignatures
        {
            // The first read creates the CalculatedSignatures from this element and the signature
            // factory; later reads return that same instance.
            get { return m_CalculatedSignatures ?? (m_CalculatedSignatures = new CalculatedSignatures(this, SignatureFactory)); }
        }

        public void AddRuntimegroupFETree(IRuntimegroupFETree runtimegroupFeTree)
        {
            // Adds the tree as a child through the base container.
            AddChildElement(runtimegroupFeTree);
        }

        /// <summary>
        /// Gets all block fe elements.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<IBlockFunctionalElement> GetAllBlockFeElements()
        {
            // Walks depth-first, so two runtimegroups each with one fob holding blocks A and B
            // yield fob1, A, B, fob2, A, B. Both the foreach and Cast convert types, so an entry
            // of another type throws InvalidCastException when it is reached. Nothing runs until
            // enumeration starts.
            foreach (IRuntimegroupFETree runtimegroup in Children)
            {
                foreach (IFobFunctionalElement fob in runtimegroup)
                {
                    yield return fob;

                    foreach (IBlockFunctionalElement block in fob.Children.Cast<IBlockFunctionalElement>())
                    {
                        yield return block;
                    }
                }
            }
        }

        #region IFSignatureCalculationDataProvider members

        /// <summary>
        /// Performs the calculate.
        /// </summary>
        /// <param name="fSignatureCalculatorFactory"> </param>
        /// <param name="fSignatureTypeGroup"></param>
        /// <returns>
        /// A value indicating whether the calculation was a success or not (Some aspects cannot be calculated at the moment, but might in the future).
        /// </returns>
        bool IFSignatureCalculatableElement.PerformCalculate(IFSignatureCalculatorFactory fSignatureCalculatorFactory,
            FSignatureTypeGroup fSignatureTypeGroup)
        {
            // The calculator is looked up by GetType(), so a subclass gets the calculator the
            // factory returns for its own type.
            return fSignatureCalculatorFactory
                .GetCalculator(GetType())
                .Calculate(this, fSignatureTypeGroup);
        }

        #endregion

        /// <summary>
        /// Gets the calculation data providers of the runtimegroups
        /// </summary>
        IEnumerable<IFSignatureCalculationDataProvider> IFProgramFSignatureCalculationDataProvider.Runtimegroups => Children.Cast<IFSignatureCalculationDataProvider>();


        void IContainerVisualizable.VisualizeChildren(IVisualizer visualizer, int level)
        {
            // Only the direct children, the runtimegroup trees, are passed on; deeper levels
            // depend on the visualizer.
            visualizer.VisualizeChildren(Children, level);
        }

        public override void Visualize(IVisualizer visualizer, int level)
        {
            // The cast selects the Visualize overload that takes a BaseFunctionalElement; children
            // are drawn separately through VisualizeChildren.
            visualizer.Visualize((BaseFunctionalElement)this, level);
        }

        /// <summary>
        /// Uses as, so this is null when the system blocks handler is not also a container element.
        /// </summary>
        IContainerFunctionalElement ISystemBlocksOwner.SystemBlocksHandler =>
            SystemBlocks as IContainerFunctionalElement;

        #region fools manager

        #region system hw data

        uint IShsDataProvider.GetSystemHardwareSignature()
        {
            // Forwards on every call with no caching, so the value follows the accessor's current
            // state.
            return m_SystemHardwareSignatureAccessor.GetSystemHardwareSignature();
        }

        #endregion
        #region device hw data

        uint IModuleDriverHwDataProvider.GetHwDataSignature()
        {
            // The hardware data signature comes from the functional hardware accessor, not from
            // the system one.
            return m_FunctionalHardwareSignatureAccessor.GetFunctionalHardwareSignature();
        }

        #endregion

        #region debug info data

        IDebugInfoData IDebugDataProvider.GetDebugInfo()
        {
            // The explicit cast throws InvalidCastException if the functional hardware accessor
            // does not implement IDebugDataProvider.
            return ((IDebugDataProvider)m_FunctionalHardwareSignatureAccessor).GetDebugInfo();
        }

        #endregion
        #endregion
    }
}
