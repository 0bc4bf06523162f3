/*
 * Generic form of the communication strategy for any cover instance type T. GetDataBlock registers
 * the instance and its schema on the coded tree under the runtime group and returns the instance's
 * block. GetVariableInDataBlock looks up the coded member by the ident's path names without the
 * first one.
 */
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Entities.CodedInterface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals;
using Siemens.Welrator.Safety.Interface.CompileInterface;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies
{
    /// <summary>
    /// T has no constraint, so whether it is an ICoverInstance is only checked at run time, by the
    /// cast in GetDataBlock.
    /// </summary>
    internal class CoverIdbBuildingStrategy<T> : GlobalRoutedValueBuildingStrategyBase
    {
        private readonly T m_CoverInstance;
        private readonly ICodedInterface m_CodedInterface;
        private readonly ICoverCodedTreeRegistration<T> m_CoverCodedTreeRegistration;

        public CoverIdbBuildingStrategy(TypeClass plainDataType, IIdentWrapper identWrapper, CrossRefLocation plainXrefLocation, IInterfaceValueFactory interfaceValueFactory, T coverInstance, ICodedInterface codedInterface, ICoverCodedTreeRegistration<T> coverCodedTreeRegistration) : base(plainDataType, identWrapper, plainXrefLocation, interfaceValueFactory)
        {
            m_CoverInstance = coverInstance;
            m_CodedInterface = codedInterface;
            m_CoverCodedTreeRegistration = coverCodedTreeRegistration;
        }

        protected override IFDataBlock GetDataBlock()
        {
            m_CoverCodedTreeRegistration.RegisterCoverInstanceAndSchemaOnCodedTreeFor(m_CoverInstance, CodedTree, Runtimegroup);
            // Both casts throw InvalidCastException on a mismatch, but only after the registration
            // has already run.
            return (IFDataBlock) ((ICoverInstance) m_CoverInstance).FBlock;
        }

        protected override ICompileInterfaceMember GetVariableInDataBlock()
        {
            return m_CodedInterface.GetCodedVariableFor(((IInterfaceAccessInfo) PlainIdentWrapper).GetSinglePathNames().Skip(1));
        }
    }
}
