/*
 * Supplies the data block and the coded variable for a plain ident that accesses a communication
 * cover instance. GetDataBlock registers the instance and its schema on the base class's coded
 * tree under its runtime group and then returns the instance's block, so each call has that side
 * effect. GetVariableInDataBlock finds the coded member through the coded interface, using the
 * ident's path names.
 */
using System.Linq;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.Entities.CodedInterface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Additionals;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies
{
    internal class CommunicationIdbBuildingStrategy: GlobalRoutedValueBuildingStrategyBase
    {
        private readonly ICommunicationCoverInstance m_CommunicationCoverInstance;
        private readonly ICodedInterface m_CodedInterface;
        private readonly ICoverCodedTreeRegistration<ICommunicationCoverInstance> m_CommunicationCoverCodedTreeRegistration;

        public CommunicationIdbBuildingStrategy(TypeClass plainDataType, IIdentWrapper identWrapper, CrossRefLocation plainXrefLocation, IInterfaceValueFactory interfaceValueFactory, ICommunicationCoverInstance communicationCoverInstance, ICodedInterface codedInterface, ICoverCodedTreeRegistration<ICommunicationCoverInstance> communicationCoverCodedTreeRegistration) : base(plainDataType, identWrapper, plainXrefLocation, interfaceValueFactory)
        {
            m_CommunicationCoverInstance = communicationCoverInstance;
            m_CodedInterface = codedInterface;
            m_CommunicationCoverCodedTreeRegistration = communicationCoverCodedTreeRegistration;
        }

        protected override IFDataBlock GetDataBlock()
        {
            m_CommunicationCoverCodedTreeRegistration.RegisterCoverInstanceAndSchemaOnCodedTreeFor(m_CommunicationCoverInstance, CodedTree, Runtimegroup);
            // The explicit cast throws InvalidCastException if the instance's FBlock is not an
            // IFDataBlock, and it does so only after the registration has run.
            return (IFDataBlock) m_CommunicationCoverInstance.FBlock;
        }

        protected override ICompileInterfaceMember GetVariableInDataBlock()
        {
            // Skip(1) drops the leading path name, so for a path of three names only the second
            // and third are passed to the lookup.
            return m_CodedInterface.GetCodedVariableFor(((IInterfaceAccessInfo) PlainIdentWrapper).GetSinglePathNames().Skip(1));
        }
    }
}
