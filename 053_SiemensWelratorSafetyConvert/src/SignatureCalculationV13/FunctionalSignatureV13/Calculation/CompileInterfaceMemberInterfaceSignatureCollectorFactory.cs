/*
 * Picks the collector for a compile interface member by testing a table of predicates and building
 * the collector paired with the first one that matches. The table is filled once in the
 * constructor. Each lookup creates a new collector bound to the given block calculator. All
 * collectors made here share one member description builder, created on first use by the same
 * debug-or-default rule as in the block factory.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Interfaces;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using DataMemberContext = global::Siemens.Welrator.Safety.Interface.FOM.DataMemberContext;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    /// <summary>
    /// Factory designed to create calculation relevant calculators for compile interface members
    /// </summary>
    internal class CompileInterfaceMemberInterfaceSignatureCollectorFactory : ICompileInterfaceMemberInterfaceSignatureCollectorFactory
    {
        private readonly IBlockInterfaceSignatureCalculatorFactory m_BlockInterfaceSignatureCalculatorFactory;
        private readonly IDataMemberResolver m_DataMemberResolver;
        private readonly IFunctionalSignatureElementViewProvider m_FunctionalSignatureElementViewProvider;
        private readonly bool m_GenerateWithDebugInfo;
        /// <summary>
        /// Maps a member test to a constructor for its collector. Entries are tried in enumeration
        /// order, and the first hit wins.
        /// </summary>
        private IDictionary<Func<ICompileInterfaceMember, bool>, Func<IBlockInterfaceSignatureCalculatorInternal,
            IDataMemberInterfaceSignatureCollector>> m_Handler;
        private IInterfaceMemberDescriptionBuild m_DescriptionBuild;

        /// <summary>
        /// Constructs the objects with all dependencies needed
        /// </summary>
        public CompileInterfaceMemberInterfaceSignatureCollectorFactory(IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory,
            IDataMemberResolver dataMemberResolver, bool generateWithDebugInfo, IFunctionalSignatureElementViewProvider functionalSignatureElementViewProvider)
        {
            // The view provider is not checked here; it is read only when debug info is on and a
            // description builder is first needed.
            if (blockInterfaceSignatureCalculatorFactory == null)
            {
                throw new ArgumentNullException("blockInterfaceSignatureCalculatorFactory");
            }
            if (dataMemberResolver == null)
            {
                throw new ArgumentNullException("dataMemberResolver");
            }

            m_BlockInterfaceSignatureCalculatorFactory = blockInterfaceSignatureCalculatorFactory;
            m_DataMemberResolver = dataMemberResolver;
            m_GenerateWithDebugInfo = generateWithDebugInfo;
            m_FunctionalSignatureElementViewProvider = functionalSignatureElementViewProvider;
            // Fills m_Handler; without this call every lookup would hit a null table.
            InitDecisionLogic();
        }
        /// <summary>
        /// Gets an instance for a compile interface member interface signature calculator.
        /// </summary>
        public IDataMemberInterfaceSignatureCollector GetCompileInterfaceMemberInterfaceSignatureCalculator(IBlockInterfaceSignatureCalculatorInternal blockCalculator,
            ICompileInterfaceMember compileInterfaceMember)
        {
            // Tests run in the table's enumeration order. A member that matches several contexts,
            // for example both Udt and Struct, gets the collector of whichever matching entry is
            // reached first.
            foreach (KeyValuePair<Func<ICompileInterfaceMember, bool>, Func<IBlockInterfaceSignatureCalculatorInternal,
                         IDataMemberInterfaceSignatureCollector>> handlerPair in m_Handler)
            {
                if (handlerPair.Key(compileInterfaceMember))
                {
                    return handlerPair.Value(blockCalculator);
                }
            }

            // The last entry accepts any non-null member, so this throw is not reached for a
            // non-null member.
            throw new FunctionalSignatureException(
                "Could not find appropriate DataMemberSignatureCalculator for datamember " + compileInterfaceMember.Name +
                " of block " + compileInterfaceMember.Block.Name);
        }
        private void InitDecisionLogic()
        {
            // A capacity of 5 matches the five handlers added below.
            m_Handler = new Dictionary<Func<ICompileInterfaceMember, bool>, Func<IBlockInterfaceSignatureCalculatorInternal,
                IDataMemberInterfaceSignatureCollector>>(5);

            //
            // Info:
            // Make sure new class handlers have to be placed, BEFORE the others they would match on.
            // E.g. UdtDataMemberInterfaceSignatureCollector must be added before ElementaryDataMemberInterfaceSignatureCollector
            // in this logic
            //

            m_Handler.Add(dataMember => dataMember.AreYouA(DataMemberContext.CombinedTypes),
                blockCalculator => new CombinedTypeDataMemberInterfaceSignatureCollector(blockCalculator, GetDescriptionBuild()));

            // The Udt collector also receives the block factory and the data member resolver. It
            // uses them to compute the UDT's own signature and to resolve child members.
            m_Handler.Add(dataMember => dataMember.AreYouA(DataMemberContext.Udt),
                blockCalculator => new UdtDataMemberInterfaceSignatureCollector(blockCalculator,
                    m_BlockInterfaceSignatureCalculatorFactory, m_DataMemberResolver, GetDescriptionBuild()));

            m_Handler.Add(dataMember => dataMember.AreYouA(DataMemberContext.Array),
                blockCalculator => new ArrayDataMemberInterfaceSignatureCollector(blockCalculator, GetDescriptionBuild()));

            m_Handler.Add(dataMember => dataMember.AreYouA(DataMemberContext.Struct),
                blockCalculator => new StructDataMemberInterfaceSignatureCollector(blockCalculator, GetDescriptionBuild()));

            // Catch-all entry: any non-null member not taken by an earlier test gets the
            // elementary collector, so this entry must stay last.
            m_Handler.Add(dataMember => dataMember != null,
                blockCalculator => new ElementaryDataMemberInterfaceSignatureCollector(blockCalculator, GetDescriptionBuild()));
        }

        /// <summary>
        /// Creates on first use the description builder shared by all collectors made here. With
        /// debug info it comes from the view provider; otherwise it is the default builder, which
        /// returns MemberDescriptionInfo.Empty.
        /// </summary>
        IInterfaceMemberDescriptionBuild GetDescriptionBuild()
        {
            if (m_DescriptionBuild == null)
            {
                if (m_GenerateWithDebugInfo)
                {
                    m_DescriptionBuild = m_FunctionalSignatureElementViewProvider.CreateInterfaceMemberDebugDescriptionBuild();
                }
                else
                {
                    m_DescriptionBuild = new DefaultInterfaceMemberDescriptionVisualization();
                }
            }

            return m_DescriptionBuild;
        }
    }
}
