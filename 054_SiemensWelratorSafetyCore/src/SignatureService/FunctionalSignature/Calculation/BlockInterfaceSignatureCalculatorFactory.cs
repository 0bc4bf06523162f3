/*
 * Hands out the helpers that block interface signature calculation needs. Accessors, mappers and
 * the data member resolver are forwarded from the injected functional-signature factory.
 * Collectors, UDT calculators, calculation data, relevancy checkers and value-data calculators are
 * created here. The collector factory and the member description build are each created on first
 * request and then reused, so every later caller shares the same instance. The collector factory
 * is given this object and can call back into it. The checker and value-data calculator returned
 * depend on the signature type group, the block's group and origin, and the current calculation
 * version.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal class BlockInterfaceSignatureCalculatorFactory : IBlockInterfaceSignatureCalculatorFactory
    {
        #region Members

        /// <summary>
        /// Created by the first call of GetDataMemberInterfaceSignatureCalculatorFactory and kept
        /// afterwards, which is why it is not readonly.
        /// </summary>
        private ICompileInterfaceMemberInterfaceSignatureCollectorFactory m_CompileInterfaceMemberInterfaceSignatureCollectorFactory;
        private readonly IFunctionalSignatureBlFactory m_FunctionalSignatureBlFactory;
        private readonly bool m_GenerateWithDebugInfo;
        private readonly IFunctionalSignatureElementViewProvider m_FunctionalSignatureElementViewProvider;
        /// <summary>
        /// Filled by MemberDescriptionBuild on first use and shared by every UDT calculator this
        /// factory creates.
        /// </summary>
        private IInterfaceMemberDescriptionBuild m_MemberDescriptionBuild;

        #endregion

        #region Constructor

        /// <summary>
        /// Only the functional-signature factory is checked for null. The view provider is still
        /// needed whenever generateWithDebugInfo is true, because MemberDescriptionBuild and the
        /// collector factory call it in that case.
        /// </summary>
        public BlockInterfaceSignatureCalculatorFactory(IFunctionalSignatureBlFactory functionalSignatureBlFactory, bool generateWithDebugInfo, IFunctionalSignatureElementViewProvider functionalSignatureElementViewProvider)
        {
            if (functionalSignatureBlFactory == null)
            {
                throw new ArgumentNullException("functionalSignatureBlFactory");
            }

            this.m_FunctionalSignatureBlFactory = functionalSignatureBlFactory;
            this.m_GenerateWithDebugInfo = generateWithDebugInfo;
            this.m_FunctionalSignatureElementViewProvider = functionalSignatureElementViewProvider;
        }

        #endregion

        #region IBlockInterfaceSignatureCalculatorFactory

        /// <summary>
        /// Gets the BlockInterfaceAccessor.
        /// </summary>
        public IBlockInterfaceAccessor GetBlockInterfaceAccessor()
        {
            return this.m_FunctionalSignatureBlFactory.GetBlockInterfaceAccessor();
        }

        /// <summary>
        /// Gets the DataTypeMapper.
        /// </summary>
        public IDataTypeMapper GetDataTypeMapper()
        {
            return this.m_FunctionalSignatureBlFactory.GetDataTypeMapper();
        }

        /// <summary>
        /// Returns the factory for the DataMemberInterfaceSignature collectors.
        /// </summary>
        /// <returns>The CompileInterfaceMemberInterfaceSignatureCollectorFactory implementation.</returns>
        public ICompileInterfaceMemberInterfaceSignatureCollectorFactory GetDataMemberInterfaceSignatureCalculatorFactory()
        {
            // Reusing one collector factory means its handler table and description build are set
            // up only once, however many blocks are calculated.
            if (m_CompileInterfaceMemberInterfaceSignatureCollectorFactory == null)
            {
                // Passing this factory in lets the UDT collectors created there request further
                // UDT calculators from here.
                m_CompileInterfaceMemberInterfaceSignatureCollectorFactory = new CompileInterfaceMemberInterfaceSignatureCollectorFactory(this, m_FunctionalSignatureBlFactory.GetDataMemberResolver(),
                    m_GenerateWithDebugInfo, m_FunctionalSignatureElementViewProvider);
            }

            return m_CompileInterfaceMemberInterfaceSignatureCollectorFactory;
        }

        public IUdtInterfaceSignatureCalculator GetUdtInterfaceStartValueSignatureCalculator(IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator)
        {
            // The cast requires the argument to also implement
            // IBlockInterfaceSignatureCalculatorInternal, or an InvalidCastException is thrown.
            // Each call creates a new calculator, but all of them share the cached description
            // build.
            return new UdtInterfaceStartValueSignatureCalculator((IBlockInterfaceSignatureCalculatorInternal) blockInterfaceSignatureCalculator, m_FunctionalSignatureBlFactory.GetDataMemberResolver(),
                                                                 MemberDescriptionBuild);
        }

        public IUdtInterfaceSignatureCalculator GetUdtInterfaceDefinitionSignatureCalculator(IBlockInterfaceSignatureCalculator blockInterfaceSignatureCalculator)
        {
            return new UdtInterfaceDefinitionSignatureCalculator((IBlockInterfaceSignatureCalculatorInternal) blockInterfaceSignatureCalculator, m_FunctionalSignatureBlFactory.GetDataMemberResolver(),
                                                                 MemberDescriptionBuild);
        }

        public IBisCalculationData GetBisCalculatorData(IBlockInterfaceSignatureCalculatorInternal blockInterfaceSignatureCalculator, IFDataMember dataMember, ICompileInterfaceMember compileInterfaceMember)
        {
            return new BisCalculationData(blockInterfaceSignatureCalculator, dataMember, compileInterfaceMember);
        }

        /// <summary>
        /// Unlike GetBisCalculatorData, this variant also carries the children lookup and the coded
        /// compile interface member, alongside the plain one.
        /// </summary>
        public IBisCalculationData GetBisCalculatorDataCoded(IBlockInterfaceSignatureCalculatorInternalCoded blockInterfaceSignatureCalculator, IBisChildrenLookup bisChildrenLookup, IFDataMember dataMember,
            ICompileInterfaceMember compileInterfaceMember, ICompileInterfaceMember compileInterfaceMemberCoded)
        {
            return new BisCalculationDataCoded(blockInterfaceSignatureCalculator, bisChildrenLookup, dataMember, compileInterfaceMember, compileInterfaceMemberCoded);
        }

        public IInterfaceMemberRelevancyChecker GetInterfaceMemberRelevancyChecker(FSignatureTypeGroup fSignatureTypeGroup, IFBlock rootBlock, IFBlock block = null)
        {
            // The block == null test comes before the FBlockExtension reads, so a missing block
            // never gets dereferenced. System signatures, a missing block, or a block whose group
            // or origin is Technology get the tautology checker. Only other blocks are handed to
            // the block-specific checker. For example, FunctionalSignature64 with a block of group
            // Technology takes the tautology branch.
            if (fSignatureTypeGroup == FSignatureTypeGroup.SystemSignature || 
                block == null || 
                block.FBlockExtension.Group == BlockGroup.Technology || block.FBlockExtension.Origin == BlockOrigin.Technology)
            {
                return new TautologyInterfaceMemberRelevancyChecker(fSignatureTypeGroup, this, rootBlock);
            }

            return new InterfaceMemberRelevancyChecker(fSignatureTypeGroup, this, block, rootBlock);
        }

        public IValueDataCalculator GetValueDataCalculator(FSignatureTypeGroup fSignatureTypeGroup)
        {
            // These two groups always use the explicit-complex-types calculator, whatever the
            // current version is.
            if (fSignatureTypeGroup == FSignatureTypeGroup.FunctionalSignature64 || fSignatureTypeGroup == FSignatureTypeGroup.CompileSignature)
            {
                return new ValueDataOnlyExplicitComplexTypesCalculator();
            }

            // For the other groups the current version decides. Versions 1 to 3 get the nested
            // sub-CRC calculator; any other version gets the flat one.
            switch (FSignatureCalculationVersion.CurrentVersion)
            {
                case FunctionalSignatureVersion.Version1:
                case FunctionalSignatureVersion.Version2:
                case FunctionalSignatureVersion.Version3:
                    return new ValueDataCalculator();

                default:
                    return new ValueDataCalculatorFlat();
            }
        }

        /// <summary>
        /// Chosen once on first read: a debug build from the view provider when debug info is
        /// wanted, otherwise the default build, which returns empty description info.
        /// </summary>
        private IInterfaceMemberDescriptionBuild MemberDescriptionBuild
        {
            get
            {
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

        #endregion
    }
}
