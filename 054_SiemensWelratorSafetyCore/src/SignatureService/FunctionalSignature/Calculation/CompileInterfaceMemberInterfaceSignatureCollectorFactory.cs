/*
 * Picks the collector that computes the interface signature part for one compile interface member.
 * The constructor builds a table of predicate and creator pairs once. Each lookup walks the table
 * and lets the first predicate that accepts the member create a fresh collector for the given
 * block calculator. The UDT entry also depends on the current calculation version at the time of
 * the call. All collectors share one description build, created on first use as either a debug
 * build from the view provider or the default empty one.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal class CompileInterfaceMemberInterfaceSignatureCollectorFactory : ICompileInterfaceMemberInterfaceSignatureCollectorFactory
    {
        private readonly IBlockInterfaceSignatureCalculatorFactory m_BlockInterfaceSignatureCalculatorFactory;
        private readonly IDataMemberResolver m_DataMemberResolver;
        private readonly IFunctionalSignatureElementViewProvider m_FunctionalSignatureElementViewProvider;
        private readonly bool m_GenerateWithDebugInfo;
        /// <summary>
        /// Filled once by InitDecisionLogic. The order in which its entries are checked decides
        /// which collector a member gets.
        /// </summary>
        private IDictionary<Func<ICompileInterfaceMember, bool>, Func<IBlockInterfaceSignatureCalculatorInternal, IDataMemberInterfaceSignatureCollector>> m_Handler;
        private IInterfaceMemberDescriptionBuild m_DescriptionBuild;

        public CompileInterfaceMemberInterfaceSignatureCollectorFactory(IBlockInterfaceSignatureCalculatorFactory blockInterfaceSignatureCalculatorFactory, IDataMemberResolver dataMemberResolver,
            bool generateWithDebugInfo, IFunctionalSignatureElementViewProvider functionalSignatureElementViewProvider)
        {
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

            InitDecisionLogic();
        }

        #region ICompileInterfaceMemberInterfaceSignatureCollectorFactory

        public IDataMemberInterfaceSignatureCollector GetCompileInterfaceMemberInterfaceSignatureCalculator(IBlockInterfaceSignatureCalculatorInternal blockCalculator, ICompileInterfaceMember compileInterfaceMember)
        {
            // Returns on the first accepting predicate, so more specific contexts must be checked
            // before the catch-all entry.
            foreach (var handlerItem in m_Handler)
            {
                if (handlerItem.Key(compileInterfaceMember))
                {
                    return handlerItem.Value(blockCalculator);
                }
            }

            // Reached only when no entry accepts the member; the last entry accepts any non-null
            // member.
            throw new FunctionalSignatureException("Could not find appropriate DataMemberSignatureCalculator for datamember " + compileInterfaceMember.Name + " of block " + compileInterfaceMember.Block.Name);
        }
        #endregion

        #region private methods

        private void InitDecisionLogic()
        {
            // The capacity of 5 matches the five entries. Multi-instance static leaves are tested
            // first, then UDT static leaves, array leaves and struct leaves, and any remaining
            // non-null member gets the elementary collector. For example, a member that is an
            // array leaf but neither a multi-instance nor a UDT static leaf gets an
            // ArrayDataMemberInterfaceSignatureCollector.
            m_Handler = new Dictionary<Func<ICompileInterfaceMember, bool>, Func<IBlockInterfaceSignatureCalculatorInternal, IDataMemberInterfaceSignatureCollector>>(5)
                {
                     {
                         dataMember => dataMember.AreYouA(DataMemberContext.MultiInstanceStaticLeaf),
                         blockCalculator => new CombinedTypeDataMemberInterfaceSignatureCollector(blockCalculator, GetDescriptionBuild())
                            },                                          
                     {
                         dataMember => dataMember.AreYouA(DataMemberContext.UdtStaticLeaf),
                         GetUdtDataMemberInterfaceSignatureCollector
                     },
                     {
                         dataMember => dataMember.AreYouA(DataMemberContext.ArrayLeaf),
                         blockCalculator => new ArrayDataMemberInterfaceSignatureCollector(blockCalculator, GetDescriptionBuild())
                     },
                     { 
                         dataMember => dataMember.AreYouA(DataMemberContext.StructLeaf),
                         blockCalculator => new StructDataMemberInterfaceSignatureCollector(blockCalculator, GetDescriptionBuild())
                     },
                     {
                         compileInterfaceMember => compileInterfaceMember != null, 
                         blockCalculator => new ElementaryDataMemberInterfaceSignatureCollector(blockCalculator, GetDescriptionBuild()) 
                     }
            };
        }

        /// <summary>
        /// The version is read on every call, so a changed CurrentVersion affects later lookups.
        /// Version 1 and version 2 have their own collectors, and every other version gets V3.
        /// Unlike the other collectors, these also receive the block factory and the data member
        /// resolver.
        /// </summary>
        private IDataMemberInterfaceSignatureCollector GetUdtDataMemberInterfaceSignatureCollector(IBlockInterfaceSignatureCalculatorInternal blockInterfaceSignatureCalculatorInternal)
        {
            switch (FSignatureCalculationVersion.CurrentVersion)
            {
                case FunctionalSignatureVersion.Version1:
                    return new UdtDataMemberInterfaceSignatureCollectorV1(blockInterfaceSignatureCalculatorInternal, m_BlockInterfaceSignatureCalculatorFactory,
                        m_DataMemberResolver, GetDescriptionBuild());
                case FunctionalSignatureVersion.Version2:
                    return new UdtDataMemberInterfaceSignatureCollectorV2(blockInterfaceSignatureCalculatorInternal, m_BlockInterfaceSignatureCalculatorFactory,
                        m_DataMemberResolver, GetDescriptionBuild());
                default:
                    return new UdtDataMemberInterfaceSignatureCollectorV3(blockInterfaceSignatureCalculatorInternal, m_BlockInterfaceSignatureCalculatorFactory,
                        m_DataMemberResolver, GetDescriptionBuild());
            }
        }

        /// <summary>
        /// Makes the same choice as the block factory's MemberDescriptionBuild but is cached
        /// separately. All collectors from this factory share this one instance.
        /// </summary>
        private IInterfaceMemberDescriptionBuild GetDescriptionBuild()
        {
            if (m_DescriptionBuild == null)
            {
                m_DescriptionBuild = m_GenerateWithDebugInfo ? m_FunctionalSignatureElementViewProvider.CreateInterfaceMemberDebugDescriptionBuild() : (IInterfaceMemberDescriptionBuild)new DefaultInterfaceMemberDescriptionVisualization();
            }

            return m_DescriptionBuild;
        }
        #endregion
    }
}
