/*
 * Central factory that creates the block, operation and operand builders. It passes itself into
 * the block and operation builders so each level can create the next one: block, then operation,
 * then operand. It holds the shared dependencies and two static tables, one mapping operation
 * types to numeric codes and one listing type classes whose type identifiers do not count. Group
 * rules for a block come from a repository that is built once from the extension plugins in the
 * constructor.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Calculation;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Extension;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using static Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities.SystemCodeOperationType;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Build
{
    class SystemCodeStructureBuilderFactory : ISystemCodeStructureBuilderFactory
    {
        /// <summary>
        /// Numeric code for each operation type, fed into the operator description data. An
        /// operation type missing here makes the operation builder's dictionary lookup throw
        /// KeyNotFoundException, and changing a number changes the operator data built from it.
        /// </summary>
        private static readonly IDictionary<SystemCodeOperationType, uint> s_OperationsMap = new Dictionary<SystemCodeOperationType, uint>
        {
            { Call, 1 },
            { PlainMove, 2 },
            { PlainComConverter, 3 },
            { Reference, 4 },
            { CodedComConverter, 5 }
        };

        /// <summary>
        /// If an operation's source or destination type class is in this set, its type identifiers
        /// are flagged as not relevant and left out of the operator debug string.
        /// </summary>
        private static readonly HashSet<TypeClass> s_IgnoredTypeIdenitifers = new HashSet<TypeClass>
        {
            TypeClass.TYPE_UNDEF,
            TypeClass.TYPE_STRUCT
        };

        private readonly ISystemCodeElementCalculationFactory m_ElementCalculationFactory;
        private readonly IFunctionalElementFactory m_FunctionalElementFactory;
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;
        private readonly IFSignatureFactory m_SignatureFactory;
        private readonly IEnumerable<IFunctionalSignatureExtensionPlugin> m_ExtensionPlugins;
        private ISystemBlockGroupRulesRepository m_SystemBlockGroupRulesRepository;

        public SystemCodeStructureBuilderFactory(ISystemCodeElementCalculationFactory elementCalculationFactory, IFunctionalElementFactory functionalElementFactory, IFailsafeDevSetting failsafeDevSetting, IFSignatureFactory signatureFactory, IEnumerable<IFunctionalSignatureExtensionPlugin> extensionPlugins)
        {
            m_ElementCalculationFactory = elementCalculationFactory ?? throw new ArgumentNullException("elementCalculationFactory");
            m_FunctionalElementFactory = functionalElementFactory ?? throw new ArgumentNullException("functionalElementFactory");
            m_FailsafeDevSetting = failsafeDevSetting ?? throw new ArgumentNullException("failsafeDevSetting");
            m_SignatureFactory = signatureFactory ?? throw new ArgumentNullException("signatureFactory");
            m_ExtensionPlugins = extensionPlugins ?? throw new ArgumentNullException("extensionPlugins");

            // Built once per factory and shared by all blocks whose builders this factory creates.
            m_SystemBlockGroupRulesRepository = new SystemBlockGroupRulesRepository(m_ExtensionPlugins);
        }

        public ISystemCodeStructureOperandBuilder CreateSystemCodeOperandCalculation(ISystemCodeOperandCalculationInfo functionalInfo)
        {
            if (functionalInfo == null)
            {
                throw new ArgumentNullException("functionalInfo");
            }
            // The developer setting is read on every call. When it is active, the operand builder
            // collects a dot-separated debug name. Each operand gets its own member-name
            // converter.
            return new SystemCodeStructureOperandBuilder(m_FunctionalElementFactory, m_ElementCalculationFactory, functionalInfo, m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.AddOperationInformationToSCSB), new SystemCodeMemberNameConvert());
        }

        public ISystemCodeStructureBlockBuilder CreateSystemCodeSturctureBlockBuilder(IInstructionBlock block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }
            // The block builder gets the rules resolved for this block, and its outermost group is
            // named after the block's BlockName.
            return new SystemCodeStructureBlockBuilder(this, m_FunctionalElementFactory, CreateGroupRulesFor(block), block.Block.BlockName);
        }

        public ISystemCodeStructureOperationBuilder CreateSystemCodeOperationBuilder(ISystemCodeOperationCalculationInfo systemCodeOperationCalculationInfo)
        {
            if (systemCodeOperationCalculationInfo == null)
            {
                throw new ArgumentNullException("systemCodeOperationCalculationInfo");
            }
            // The static code map and the ignored-type set are shared by all operation builders; a
            // new data type mapper is created for each operation.
            return new SystemCodeStructureOperationBuilder(this, m_FunctionalElementFactory, systemCodeOperationCalculationInfo, s_OperationsMap,new CodedOnlyDataTypeMapper(), s_IgnoredTypeIdenitifers, m_SignatureFactory);
        }

        private IGroupRules CreateGroupRulesFor(IInstructionBlock block)
        {
            return m_SystemBlockGroupRulesRepository.GetGroupRules(block);
        }
    }
}
