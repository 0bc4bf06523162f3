using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    /// <summary>
    /// Root of the V13 tree: it has no parent and holds runtime groups in insertion order. Its
    /// overall signature is its element signature and its system signature the system signature
    /// (the two the F-program's valid signature mask holds).
    /// </summary>
    internal class FProgramFunctionalElement : BaseContainerFunctionalElement<OrderedKeyDictionary<string, IRuntimegroupFETree>, string, IRuntimegroupFETree>, IFProgramFETree,
        IFProgramFSignatureCalculationDataProvider, IFSignatureCalculatableElement
    {
        public FProgramFunctionalElement(ISystemBlocksHandler systemBlocksHandler, IContainerFunctionalElement ioWirings, IFSignatureFactory fSignatureFactory)
            : base(null, fSignatureFactory, 7)
        {
            if (systemBlocksHandler == null)
            {
                throw new ArgumentNullException("systemBlocksHandler");
            }
            if (ioWirings == null)
            {
                throw new ArgumentNullException("ioWirings");
            }

            // The system blocks and I/O wirings are stored beside the runtime groups and are not
            // added as children.
            SystemBlocks = systemBlocksHandler;
            IoWirings = ioWirings;
        }

        public ISystemBlocksHandler SystemBlocks { get; private set; }

        public IContainerFunctionalElement IoWirings { get; private set; }

        public IFSignatureValue OverallSignature
        {
            get { return GetFElementFSignature(FSignatureType.ElementSignature).SignatureValue; }
        }

        public IFSignatureValue SystemSignature
        {
            get { return GetFElementFSignature(FSignatureType.SystemSignature).SignatureValue; }
        }

        public void AddRuntimegroupFETree(IRuntimegroupFETree runtimegroupFeTree)
        {
            AddChildElement(runtimegroupFeTree);
        }

        /// <summary>
        /// Each organisation block is yielded before its own blocks, group by group in insertion
        /// order.
        /// </summary>
        public IEnumerable<IBlockFunctionalElement> GetAllBlockFeElements()
        {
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

        bool IFSignatureCalculatableElement.PerformCalculate(IFSignatureCalculatorFactory fSignatureCalculatorFactory, FSignatureTypeGroup fSignatureTypeGroup)
        {
            return fSignatureCalculatorFactory.GetCalculator(GetType()).Calculate(this, fSignatureTypeGroup);
        }

        IEnumerable<IFSignatureCalculationDataProvider> IFProgramFSignatureCalculationDataProvider.Runtimegroups
        {
            get { return Children.Cast<IFSignatureCalculationDataProvider>(); }
        }

        public override void Visualize(IVisualizer visualizer, int level)
        {
            // The cast picks the visualizer's general overload instead of a type-specific one.
            visualizer.Visualize((BaseFunctionalElement)this, level);
        }

        /// <summary>
        /// Null when the handler is not also a container element.
        /// </summary>
        IContainerFunctionalElement ISystemBlocksOwner.SystemBlocksHandler
        {
            get { return SystemBlocks as IContainerFunctionalElement; }
        }
    }
}
