/*
 * Supplies the data block and coded member for an ident that addresses a member of a failsafe
 * module driver instance. GetDataBlock asks the cover driver registration for the block of the
 * driver instance given at construction, passing the coded tree and runtime group.
 * GetVariableInDataBlock takes the driver's IDriverCoverInstance concept and maps the ident's
 * plain member name to its coded member using the library know-how.
 */
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.InstructionsMake.KopFup.ValueHandling.BuildingStrategies
{
    internal class FailsafeModuleDriverIdbBuildingStrategy: GlobalRoutedValueBuildingStrategyBase
    {
        private readonly IDriverInstance m_DriverInstance;
        private readonly ILibraryKnowHowPlus m_LibraryKnowHowPlus;
        private readonly ICoverDriverCodedTreeRegistration m_CoverDriverCodedTreeRegistration;

        public FailsafeModuleDriverIdbBuildingStrategy(TypeClass plainDataType, IIdentWrapper identWrapper, CrossRefLocation plainXrefLocation, IInterfaceValueFactory interfaceValueFactory, IDriverInstance driverInstance, ILibraryKnowHowPlus libraryKnowHowPlus, ICoverDriverCodedTreeRegistration coverDriverCodedTreeRegistration) : base(plainDataType, identWrapper, plainXrefLocation, interfaceValueFactory)
        {
            m_DriverInstance = driverInstance;
            m_LibraryKnowHowPlus = libraryKnowHowPlus;
            m_CoverDriverCodedTreeRegistration = coverDriverCodedTreeRegistration;
        }

        protected override IFDataBlock GetDataBlock()
        {
            return m_CoverDriverCodedTreeRegistration.GetDataBlockFor(m_DriverInstance, CodedTree, Runtimegroup);
        }

        protected override ICompileInterfaceMember GetVariableInDataBlock()
        {
            // Only the ident's member name is used, not its full path, in contrast to the
            // strategies that look members up by path names.
            return m_DriverInstance.GetDriverConceptInstance<IDriverCoverInstance>().GetCodedProfisafeDataMemberForPlain((PlainIdentWrapper as IInterfaceAccessInfo).MemberName, m_LibraryKnowHowPlus);
        }
    }
}
