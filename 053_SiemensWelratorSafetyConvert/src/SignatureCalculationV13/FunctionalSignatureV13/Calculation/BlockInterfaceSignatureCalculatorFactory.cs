/*
 * Hands out the calculators, collectors and relevancy checkers used for block interface signature
 * calculation, all built from the injected functional signature factory and the debug-info flag.
 * The block interface accessor and data member resolver are fetched from that factory on every
 * call. The compile-interface collector factory and the member description builder are created on
 * first use and then reused. UDT calculators and relevancy checkers receive this factory or the
 * shared description builder, so the objects they build use the same configuration.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Interfaces;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using System;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    /// <summary>
    /// Factory designed to create calculation relevant calculators for interface signature
    /// calculation
    /// </summary>
    internal class BlockInterfaceSignatureCalculatorFactory : IBlockInterfaceSignatureCalculatorFactory
    {
        /// <summary>
        /// Created on first use by GetDataMemberInterfaceSignatureCalculatorFactory and cached. It
        /// receives this instance, so the collectors it builds can ask this factory for UDT
        /// calculators.
        /// </summary>
        private ICompileInterfaceMemberInterfaceSignatureCollectorFactory m_CompileInterfaceMemberInterfaceSignatureCollectorFactory;
        private readonly IFunctionalSignatureBlFactory m_FunctionalSignatureBlFactory;
        private readonly bool m_GenerateWithDebugInfo;
        private readonly IFunctionalSignatureElementViewProvider m_FunctionalSignatureElementViewProvider;
        /// <summary>
        /// Backing field for MemberDescriptionBuild; it stays null until that property is first
        /// read.
        /// </summary>
        private IInterfaceMemberDescriptionBuild m_MemberDescriptionBuild;

        private IInterfaceMemberDescriptionBuild MemberDescriptionBuild
        {
            get
            {
                // Built on first read and shared by every UDT calculator this factory creates.
                // With debug info the view provider supplies the builder, so the provider must be
                // non-null in that case. Without debug info the default builder returns
                // MemberDescriptionInfo.Empty for every part.
                if (m_MemberDescriptionBuild == null)
                {
                    if (m_GenerateWithDebugInfo)
                    {
                        m_MemberDescriptionBuild = m_FunctionalSignatureElementViewProvider.CreateInterfaceMemberDebugDescriptionBuild();
                    }
                    else
                    {
                        m_MemberDescriptionBuild = new DefaultInterfaceMemberDescriptionVisualization();
                    }
                }

                return m_MemberDescriptionBuild;
            }
        }

        /// <summary>
        /// Constructs the object with all relevant parts for decision-making
        /// </summary>
        public BlockInterfaceSignatureCalculatorFactory(IFunctionalSignatureBlFactory functionalSignatureBlFactory, bool generateWithDebugInfo,
            IFunctionalSignatureElementViewProvider functionalSignatureElementViewProvider)
        {
            // Only the functional signature factory is checked here. The view provider is
            // dereferenced only when debug info is requested, at the first use of a description
            // builder.
            if (functionalSignatureBlFactory == null)
            {
                throw new ArgumentNullException("functionalSignatureBlFactory");               
            }

            m_FunctionalSignatureBlFactory = functionalSignatureBlFactory;
            m_GenerateWithDebugInfo = generateWithDebugInfo;
            m_FunctionalSignatureElementViewProvider = functionalSignatureElementViewProvider;
        }

        /// <summary>
        /// Gets an instance for block interface accessor
        /// </summary>
        public IBlockInterfaceAccessor GetBlockInterfaceAccessor()
        {
            return m_FunctionalSignatureBlFactory.GetBlockInterfaceAccessor();
        }

        /// <summary>
        /// Gets an instance for compile interface member interface signature calculator
        /// </summary>
        public ICompileInterfaceMemberInterfaceSignatureCollectorFactory GetDataMemberInterfaceSignatureCalculatorFactory()
        {
            if (m_CompileInterfaceMemberInterfaceSignatureCollectorFactory == null)
            {
                // Passes the debug flag and view provider on, so the collector factory builds its
                // own description builder by the same rule as MemberDescriptionBuild.
                m_CompileInterfaceMemberInterfaceSignatureCollectorFactory = new CompileInterfaceMemberInterfaceSignatureCollectorFactory(this,
                    m_FunctionalSignatureBlFactory.GetDataMemberResolver(), m_GenerateWithDebugInfo, m_FunctionalSignatureElementViewProvider);
            }

            return m_CompileInterfaceMemberInterfaceSignatureCollectorFactory;
        }

        /// <summary>
        /// Gets an instance for udt interface signature calculator for UDT start value calculation
        /// </summary>
        public IUdtInterfaceSignatureCalculator GetUdtInterfaceStartValueSignatureCalculator(IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator)
        {
            // The argument must implement IBlockInterfaceSignatureCalculatorInternal, or the cast
            // throws InvalidCastException. Each call creates a new calculator, but all of them
            // share the cached description builder.
            return new UdtInterfaceStartValueSignatureCalculator((IBlockInterfaceSignatureCalculatorInternal)blockInterfaceSignatureCalculator,
                m_FunctionalSignatureBlFactory.GetDataMemberResolver(), MemberDescriptionBuild);
        }

        /// <summary>
        /// Gets an instance for udt interface signature calculator for UDT definition calculation
        /// </summary>
        public IUdtInterfaceSignatureCalculator GetUdtInterfaceDefinitionSignatureCalculator(IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator)
        {
            return new UdtInterfaceDefinitionSignatureCalculator((IBlockInterfaceSignatureCalculatorInternal)blockInterfaceSignatureCalculator, MemberDescriptionBuild);
        }

        /// <summary>
        /// Gets an instance for InterfaceMemberRelevancyChecker
        /// </summary>
        public IInterfaceMemberRelevancyChecker GetInterfaceMemberRelevancyChecker(IFBlock rootBlock, IFBlock block = null)
        {
            // A null block, or a block whose group is FB, gets a
            // TautologyInterfaceMemberRelevancyChecker. A block of any other group gets an
            // InterfaceMemberRelevancyChecker bound to both that block and the root block.
            if (block == null)
            {
                return new TautologyInterfaceMemberRelevancyChecker(this, rootBlock);
            }

            return block.FBlockExtension.Group == BlockGroup.FB
                ? new TautologyInterfaceMemberRelevancyChecker(this, rootBlock)
                : new InterfaceMemberRelevancyChecker(this, block, rootBlock);
        }

        /// <summary>
        /// Gets Instance of a calculator for value data calculation
        /// </summary>
        public IValueDataCalculator GetValueDataCalculator(FSignatureTypeGroup fSignatureTypeGroup)
        {
            // FunctionalSignature64 gets the calculator that skips MultiInstance entries holding
            // no relevant nested value. Every other group gets the plain ValueDataCalculator,
            // which hashes every entry.
            if (fSignatureTypeGroup == FSignatureTypeGroup.FunctionalSignature64)
            {
                return new ValueDataOnlyExplicitComplexTypesCalculator();
            }

            return new ValueDataCalculator();
        }
    }
}
