/*
 * Registers the services the OPC UA safety server depends on and then builds provider and
 * diagnostic cover generators, provider block generators and compile block-number finders from
 * them. OnPostAttach must run before any Create method, because every Create method gets its parts
 * through Resolve. The two cover generators take the same kind of resolved services but differ in
 * the schema member infos they receive. These come from the failsafe know-how library and are
 * keyed by a block identifier and the CPU's safety system version. Each Create call builds a fresh
 * section map and block-number finder.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Common.Implementation;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Server.Compile;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL.CoverGeneration;

namespace Siemens.Welrator.Safety.OpcUa.Server
{
   internal class ServerFactory : AbstractDlc, IServerFactory
   {
      private ServerFactory()
      {
      }

      /// <summary>
      /// Maps each interface to a named service from Dlcs or to a string name, except
      /// IInterfaceCommonFactory, which is bound directly to the InterfaceCommonFactory type.
      /// </summary>
      protected override void OnPostAttach()
      {
         Register<IBlockGenerationService>(Dlcs.BlockGenerationService);
         Register<IFailsafeKnowHowProtection>(Dlcs.FailsafeKnowHowProtectionService);
         Register<ICoverVariableInitialize>(Dlcs.CodedProtection);
         Register<IBlockService>(Dlcs.BlockService);
         Register<IInterfaceCommonFactory, InterfaceCommonFactory>();
         Register<IFailsafeKnowHowFactory>(Dlcs.FailsafeKnowHowFactory);
         Register<IFailsafeLibraryService>(Dlcs.FailsafeLibraryService);
         Register<ICodeBlockCleaner>(Dlcs.CodeGeneratorService);
         Register<ICompileFeedbackProvider>(Dlcs.CompileFeedbackProvider);
         // The server model and base service are registered by full type-name strings rather than
         // by Dlcs constants.
         Register<IServerModel>("Siemens.Simatic.Safety.OpcUa.Server.ServerModel");
         Register<IBaseService>("Siemens.Simatic.Safety.OpcUa.Base.BaseService");
      }

      public IServerModel CreateServerModel()
      {
         return Resolve<IServerModel>();
      }

      /// <summary>
      /// Resolves again on every access, so a method that reads it twice makes two Resolve calls.
      /// </summary>
      private IBaseService BaseService => Resolve<IBaseService>();

      /// <summary>
      /// The member infos come from the provider schema, while safetyDataSignature and
      /// keepBlockEditable are passed through unchanged to the generator.
      /// </summary>
      public IProviderCoverGenerator CreateProviderCoverGenerator(IFCpu fCpu, ISchemaSelector schemaSelector, uint safetyDataSignature, bool keepBlockEditable)
      {
         var memberInfos = GetProviderSchemaMemberInfos(fCpu);
         return new ProviderCoverGenerator(fCpu, schemaSelector, memberInfos, Resolve<IBlockGenerationService>(), CreateMemberSectionToBlockSectionMap(), Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver(), Resolve<ISupplementCachingFailsafeObjectFactory>(), Resolve<IFailsafeKnowHowProtection>(), Resolve<ICoverVariableInitialize>(), Resolve<IFailsafeLibraryService>(), CreateCompileBlockNumbersFinder(fCpu), BaseService.CreateProviderNameGenerator(), Resolve<ICodeBlockCleaner>(), safetyDataSignature, keepBlockEditable);
      }

      /// <summary>
      /// Unlike the provider variant, this takes no safety data signature, and its member infos
      /// come from the diagnostic provider instance schema.
      /// </summary>
      public IDiagnosticCoverGenerator CreateDiagnosticCoverGenerator(IFCpu fCpu, ISchemaSelector schemaSelector, bool keepBlockEditable)
      {
         var memberInfos = GetDiagnosticSchemaMemberInfos(fCpu);
         return new DiagnosticCoverGenerator(fCpu, schemaSelector, Resolve<IBlockGenerationService>(), Resolve<ISupplementCachingFailsafeObjectFactory>(), memberInfos, CreateMemberSectionToBlockSectionMap(), Resolve<IInterfaceCommonFactory>().CreateDataMemberResolver(), Resolve<ICoverVariableInitialize>(), Resolve<IFailsafeLibraryService>(), CreateCompileBlockNumbersFinder(fCpu), Resolve<IFailsafeKnowHowProtection>(), BaseService.CreateProviderNameGenerator(), Resolve<ICodeBlockCleaner>(), keepBlockEditable);
      }

      public IProviderBlockGenerator CreateProviderBlockGenerator(IFCpu fCpu)
      {
         // Passes this factory to the generator, so the generator can call back into it.
         return new ProviderBlockGenerator(this, Resolve<IBlockGenerationService>(), BaseService.CreateProviderNameGenerator(), CreateCompileBlockNumbersFinder(fCpu));
      }

      public ICompileBlockNumbersFinder CreateCompileBlockNumbersFinder(IFCpu fCpu)
      {
         // The finder is built for the given CPU from the resolved block service and compile
         // feedback provider.
         return Interface.CompileBlockNumbersFinder.CreateCompileBlockNumbersFinder(fCpu, Resolve<IBlockService>(), Resolve<ICompileFeedbackProvider>());
      }

      private IEnumerable<IMemberInfo> GetProviderSchemaMemberInfos(IFCpu fCpu)
      {
         // The identifier ends in an underscore, and the diagnostic lookup uses a complete
         // instance name instead.
         return GetSchemaMemberInfos(fCpu, "F_OPC_UA_PROVIDER_");
      }

      private IEnumerable<IMemberInfo> GetDiagnosticSchemaMemberInfos(IFCpu fCpu)
      {
         return GetSchemaMemberInfos(fCpu, "F_OPC_UA_DIAGNOSTIC_PROVIDER_INSTANCE");
      }

      /// <summary>
      /// The CPU matters only through its safety system version, so one identifier can yield
      /// different members on CPUs with different versions.
      /// </summary>
      private IEnumerable<IMemberInfo> GetSchemaMemberInfos(IFCpu fCpu, string blockIdentifier)
      {
         return Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus.BlockInterfaceMemberInformations.GetMemberInfosFor(blockIdentifier, fCpu.FProgramSettings.SafetySystemVersion);
      }

      public IMemberSectionToBlockSectionMap CreateMemberSectionToBlockSectionMap()
      {
         // Each caller gets its own instance, so no map is shared between generators.
         return new MemberSectionToBlockSectionMap();
      }
   }
}
