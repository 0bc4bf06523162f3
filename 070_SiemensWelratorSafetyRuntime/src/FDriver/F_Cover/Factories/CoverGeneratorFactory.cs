/*
 * Builds the code generators for safety cover blocks, either for a cover module's driver in one
 * direction or for a flexible F-link communication. The class is a container-backed factory:
 * RegisterServices binds interfaces to named services or concrete types, and the Create methods
 * later resolve those services to fill the generator constructors. For a driver, the shape of the
 * module's cover criteria picks the generator class and the block-interface type prefix, and the
 * latter selects the member infos read from the library know-how for the CPU's safety system
 * version.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FDriver;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.F_Cover;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.Factories;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL.CoverGeneration;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Entities.Blocks;

namespace Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Factories
{
	/// <summary>
	/// Each generator it returns gets its own block name generator and section map, while other
	/// dependencies come from the service container.
	/// </summary>
	internal class CoverGeneratorFactory : AbstractFactory, ICoverGeneratorFactory
	{
		public CoverGeneratorFactory(IServiceContainer serviceContainer)
			: base(serviceContainer)
		{
		}

		/// <summary>
		/// Interface-only registrations bind to services named in Dlcs, and two-type registrations
		/// bind to the given concrete classes.
		/// </summary>
		protected override void RegisterServices()
		{
			Register<IBlockGenerationService>(Dlcs.BlockGenerationService);
			Register<IFailsafeKnowHowProtection>(Dlcs.FailsafeKnowHowProtectionService);
			Register<ICoverVariableInitialize>(Dlcs.CodedProtection);
			Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
			Register<IFailsafeLibraryService>(Dlcs.FailsafeLibraryService);
			Register<IBlockService>(Dlcs.BlockService);
			Register<ICoverEntityFactory, CoverEntityFactory>();
			Register<IFDriverFactory, FDriverFactory>();
			Register<ICoverBlockNameGeneratorFactory, CoverBlockNameGeneratorFactory>();
			Register<ICompileFeedbackProvider>(Dlcs.CompileFeedbackProvider);
		}

		/// <summary>
		/// The variant is chosen by the cover criteria: one non-InOut criterion gives a
		/// single-direction generator, and two InOut criteria give the In or Out part of an InOut
		/// pair. Any other shape, such as one InOut criterion or three criteria, ends in an
		/// ArgumentException.
		/// </summary>
		public IDriverCoverGenerator CreateDriverCoverGenerator(Direction direction, ICoverModule coverModule, ICoverDriverBlocksModel coverDriverBlocksModel, IDriverBlocksService cachedDriverBlocksService, bool forSoftwareCompile)
		{
			// This runs before the shape checks, so the member lookup is done even when the method
			// later throws; with two criteria it uses an INOUT prefix.
			IEnumerable<IMemberInfo> memberInfosFor = GetMemberInfosFor(direction, coverModule);
			IFailsafeKnowHowProtection knowHowProtection = Resolve<IFailsafeKnowHowProtection>();
			// The block number finder is built once and shared by whichever generator is returned.
			ICompileBlockNumbersFinder compileBlockNumbersFinder = CompileBlockNumbersFinder.CreateCompileBlockNumbersFinder(coverModule.Module.FCpu, Resolve<IBlockService>(), Resolve<ICompileFeedbackProvider>());
			// Count and All each enumerate CoverCriterias, so the source is read more than once.
			if (coverModule.CoverCriterias.Count() == 1 && coverModule.CoverCriterias.All((ICoverCriteria t) => !t.IsInOut))
			{
				// The three generator constructors take the same argument list; only the class
				// differs.
				return new SingleDirectionDriverCoverGenerator(GetCoverCriteriaForBlock(direction, coverModule), memberInfosFor, coverModule.Module.FCpu, CreateCoverBlockNameGenerator(), Resolve<ICoverEntityFactory>().CreateCoverCriteriaPersistence(), Resolve<IFDriverFactory>(), cachedDriverBlocksService, Resolve<IBlockGenerationService>(), CreateMemberSectionToBlockSectionMap(), Resolve<ISupplementCachingFailsafeObjectFactory>(), coverModule, knowHowProtection, Resolve<ICoverVariableInitialize>(), coverDriverBlocksModel, Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver(), forSoftwareCompile, Resolve<IFailsafeLibraryService>(), compileBlockNumbersFinder);
			}
			// For two InOut criteria only Direction.In and Direction.Out are matched; any other
			// direction value falls through to the exception.
			if (coverModule.CoverCriterias.All((ICoverCriteria t) => t.IsInOut) && coverModule.CoverCriterias.Count() == 2 && direction == Direction.In)
			{
				return new InOutInPartDriverCoverGenerator(GetCoverCriteriaForBlock(direction, coverModule), memberInfosFor, coverModule.Module.FCpu, CreateCoverBlockNameGenerator(), Resolve<ICoverEntityFactory>().CreateCoverCriteriaPersistence(), Resolve<IFDriverFactory>(), cachedDriverBlocksService, Resolve<IBlockGenerationService>(), CreateMemberSectionToBlockSectionMap(), Resolve<ISupplementCachingFailsafeObjectFactory>(), coverModule, knowHowProtection, Resolve<ICoverVariableInitialize>(), coverDriverBlocksModel, Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver(), forSoftwareCompile, Resolve<IFailsafeLibraryService>(), compileBlockNumbersFinder);
			}
			if (coverModule.CoverCriterias.All((ICoverCriteria t) => t.IsInOut) && coverModule.CoverCriterias.Count() == 2 && Direction.Out == direction)
			{
				return new InOutOutPartDriverCoverGenerator(GetCoverCriteriaForBlock(direction, coverModule), memberInfosFor, coverModule.Module.FCpu, CreateCoverBlockNameGenerator(), Resolve<ICoverEntityFactory>().CreateCoverCriteriaPersistence(), Resolve<IFDriverFactory>(), cachedDriverBlocksService, Resolve<IBlockGenerationService>(), CreateMemberSectionToBlockSectionMap(), Resolve<ISupplementCachingFailsafeObjectFactory>(), coverModule, knowHowProtection, Resolve<ICoverVariableInitialize>(), coverDriverBlocksModel, Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver(), forSoftwareCompile, Resolve<IFailsafeLibraryService>(), compileBlockNumbersFinder);
			}
			// The message names the module so that the rejected configuration can be traced.
			throw new ArgumentException("The cover module " + coverModule.Name + " is invalid. This is often an error due to faulty gsd/gsdml installations. Please remove all installed gsd/gsdml files and reinstall it.");
		}

		/// <summary>
		/// The member infos come from the send or receive prefix for the communication's direction
		/// and from its CPU's safety system version, without the Xp123 flag used for driver
		/// modules.
		/// </summary>
		public IFlexibleF_LinkCoverGenerator CreateCommunicationCoverGenerator(IFCommunication fCommunication, bool forSoftwareCompile)
		{
			IEnumerable<IMemberInfo> memberInfosForCommunication = GetMemberInfosForCommunication(fCommunication.FCpu, fCommunication.Direction);
			return new FlexibleF_LinkCoverGenerator(fCommunication, memberInfosForCommunication, Resolve<IBlockGenerationService>(), CreateCoverBlockNameGenerator(), CreateMemberSectionToBlockSectionMap(), Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver(), Resolve<ISupplementCachingFailsafeObjectFactory>(), Resolve<IFailsafeKnowHowProtection>(), Resolve<ICoverVariableInitialize>(), forSoftwareCompile, Resolve<IFailsafeLibraryService>(), CompileBlockNumbersFinder.CreateCompileBlockNumbersFinder(fCommunication.FCpu, Resolve<IBlockService>(), Resolve<ICompileFeedbackProvider>()));
		}

		/// <summary>
		/// A new map is returned on each call, so generators do not share one.
		/// </summary>
		public IMemberSectionToBlockSectionMap CreateMemberSectionToBlockSectionMap()
		{
			return new MemberSectionToBlockSectionMap();
		}

		/// <summary>
		/// Single throws if no criterion or more than one criterion has the requested direction.
		/// For example, a one-criterion module whose criterion is Out, asked for In, fails here.
		/// </summary>
		private ICoverCriteria GetCoverCriteriaForBlock(Direction direction, ICoverModule coverModule)
		{
			ICoverCriteria coverCriteria = coverModule.CoverCriterias.Single((ICoverCriteria t) => t.Direction == direction);
			// The matching criterion is wrapped by the entity factory into the form used for code
			// blocks.
			return Resolve<ICoverEntityFactory>().CreateCoverCriteriaForCodeBlock(coverCriteria);
		}

		private ICoverBlockNameGenerator CreateCoverBlockNameGenerator()
		{
			return Resolve<ICoverBlockNameGeneratorFactory>().CreateCoverBlockNameGenerator();
		}

		private IEnumerable<IMemberInfo> GetMemberInfosFor(Direction direction, ICoverModule coverModule)
		{
			// The lookup key combines the cover type prefix, the CPU's safety system version and
			// whether the module is an Xp123 module.
			return Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus.BlockInterfaceMemberInformations.GetMemberInfosFor(GetFCoverType(direction, coverModule), coverModule.Module.FCpu.FProgramSettings.SafetySystemVersion, coverModule.IsXp123Module);
		}

		private IEnumerable<IMemberInfo> GetMemberInfosForCommunication(IFCpu fCpu, Direction direction)
		{
			return Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus.BlockInterfaceMemberInformations.GetMemberInfosFor(GetFCoverTypeForCommunication(direction), fCpu.FProgramSettings.SafetySystemVersion);
		}

		/// <summary>
		/// Any direction other than In is treated as sending.
		/// </summary>
		private string GetFCoverTypeForCommunication(Direction direction)
		{
			if (direction != Direction.In)
			{
				return "F_PS_COM_SEND_";
			}
			return "F_PS_COM_RCV_";
		}

		/// <summary>
		/// Only the criterion count is checked here, not IsInOut. One criterion gives F_PS_IN_ or
		/// F_PS_OUT_, and any other count gives F_PS_INOUT_R_ for In or F_PS_INOUT_S_ otherwise.
		/// </summary>
		private string GetFCoverType(Direction direction, ICoverModule coverModule)
		{
			if (coverModule.CoverCriterias.Count() == 1)
			{
				if (direction != Direction.In)
				{
					return "F_PS_OUT_";
				}
				return "F_PS_IN_";
			}
			if (direction != Direction.In)
			{
				return "F_PS_INOUT_S_";
			}
			return "F_PS_INOUT_R_";
		}
	}
}
