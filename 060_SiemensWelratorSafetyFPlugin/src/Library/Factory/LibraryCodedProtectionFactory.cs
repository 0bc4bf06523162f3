/*
 * Builds the objects of the library coded-protection feature from a service container.
 * RegisterServices puts three existing objects and seven interface-to-implementation mappings into
 * the container. The Create methods then pull those services back out with Resolve and pass them
 * into new instances, so they depend on the registrations having been made first. Every Create
 * call constructs new objects rather than reusing earlier ones, and CreateLibraryCodedProtection
 * hands this factory itself to the coded protection it builds. The library creation mode is read
 * from the container's working context each time a coded protection is created.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Tracer.Factory;
using Siemens.Welrator.Safety.FPlugin.Library.Data;
using Siemens.Welrator.Safety.FPlugin.Library.Hooks;
using Siemens.Welrator.Safety.FPlugin.Library.IdentifierMapping;
using Siemens.Welrator.Safety.FPlugin.Library.Strategies;
using Siemens.Welrator.Safety.FPlugin.Library.Strategies.Determiner;
using Siemens.Welrator.Safety.FPlugin.Library.Strategies.Factory;
using Siemens.Welrator.Safety.FPlugin.Library.Supplement;
using Siemens.Welrator.Safety.Interface;
using static Siemens.Welrator.Safety.Interface.Dlcs;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Utilities.Common;

namespace Siemens.Welrator.Safety.FPlugin.Library.Factory
{
   /// <summary>
   ///    Add the factory implementation to the service container.
   /// </summary>
   internal class LibraryCodedProtectionFactory : AbstractFactory, ILibraryCodedProtectionFactory
   {
      public LibraryCodedProtectionFactory(IServiceContainer serviceContainer) : base( serviceContainer )
      {
      }

      protected override void RegisterServices()
      {
         // These three services are registered with existing objects, while the registrations
         // below map an interface to an implementation type.
         Register<IFailsafeKnowHowFactory>( FailsafeKnowHowFactory );
         Register<ICodeGenerator>( CodeGeneratorService );
         Register<IIECPLCreateHook>( FailsafeCompilerDescriptionExtensions );

         Register<ISupplementCachingFailsafeObjectFactory, SupplementCachingFailsafeObjectFactory>();

         Register<ILibraryIdentifierMappingFactory, LibraryIdentifierMappingFactory>();
         Register <ITracerCalculationFactory, TracerCalculationFactory > ();
         Register <IFailsafeBSignatureFactory, FailsafeBSignatureFactory > ();
         Register <IIdentifierMappingFactory, IdentifierMappingFactory > ();
         Register <IDevelopmentSettingSwitchFactory, DevelopmentSettingSwitchFactory > ();
         Register <IFailsafeCodedProtectionFactory, FailsafeCodedProtectionFactory > ();
         Register <ICodedProtectionStrategyFactory, CodedProtectionStrategyFactory > ();
      }

      public ITracerIdDeterminer CreateTracerIdDeterminer(ITracerDescription tracerDescription,
         IBasicBlockIdAssigner basicBlockIdAssigner,
         IStackData stackData,
         TracerExpectationType tracerExpectationType)
      {
         return new TracerIdDeterminer( tracerDescription, basicBlockIdAssigner, stackData, tracerExpectationType );
      }

      public IBSignatureDeterminer CreateBSignatureDeterminer(IStackData stackData)
      {
         // Only the stack data comes from the caller; the library identifier mapping factory is
         // resolved from the container on every call.
         return new BSignatureDeterminer( Resolve<ILibraryIdentifierMappingFactory>(), stackData );
      }

      public IIfElement CreateIfElement(string name)
      {
         // Each if element gets its own tracer description, freshly created by the resolved tracer
         // calculation factory.
         return new IfElement( name, Resolve<ITracerCalculationFactory>().CreateTracerDescription() );
      }

      public IStackData CreateStackData(IFCodeBlock fBlock)
      {
         // A new BasicBlockIdAssigner is created per call, so two stack data objects built here
         // never share one assigner.
         return new StackData( fBlock, new BasicBlockIdAssigner() );
      }

      public string GetSyntacticalText(IOfflineBlockBase block)
      {
         // The explicit cast throws InvalidCastException when the business logic block of the
         // encapsulated core object does not implement IIECPLObject.
         return ((IIECPLObject)block.ExtractEncapsulatedCoreObject().GetBusinessLogicBlock()).SyntacticalText;
      }

      public ILibraryPrepareTasks CreateLibraryPreCompileTasks()
      {
         // The prepare tasks get a coded protection of their own and also a common-tasks object
         // from CreateLibraryCommonTasks, which builds a second, separate coded protection.
         // IFailsafeCoreObjectFactory is resolved here although RegisterServices does not register
         // it, so the container has to provide it by other means.
         return new LibraryPrepareTasks( CreateLibraryCodedProtection(),
            Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus,
            Resolve<IFailsafeBSignatureFactory>(),
            Resolve<IFailsafeCoreObjectFactory>(),
            Resolve<ISupplementCachingFailsafeObjectFactory>(),
            Resolve<IIdentifierMappingFactory>(),
            Resolve<ILibraryIdentifierMappingFactory>(),
            Resolve<IDevelopmentSettingSwitchFactory>(),
            CreateLibraryCommonTasks() );
      }

      public ILibraryCommonTasks CreateLibraryCommonTasks()
      {
         // Takes the same services as the prepare tasks, but receives the registered create hook
         // in place of a common-tasks object.
         return new LibraryCommonTasks( CreateLibraryCodedProtection(),
            Resolve<IFailsafeKnowHowFactory>().LibraryKnowHowPlus,
            Resolve<IFailsafeBSignatureFactory>(),
            Resolve<IFailsafeCoreObjectFactory>(),
            Resolve<ISupplementCachingFailsafeObjectFactory>(),
            Resolve<IIdentifierMappingFactory>(),
            Resolve<ILibraryIdentifierMappingFactory>(),
            Resolve<IDevelopmentSettingSwitchFactory>(),
            Resolve<IIECPLCreateHook>() );
      }

      public ILibraryCodedProtection CreateLibraryCodedProtection()
      {
         // The factory passes itself as one of the dependencies. The creation mode is fetched at
         // this moment, so a change of mode affects only coded protections created afterwards.
         return new LibraryCodedProtection(
            Resolve<ICodeGenerator>(),
            Resolve<ICodedProtectionStrategyFactory>(),
            Resolve<IFailsafeBSignatureFactory>(),
            Resolve<ILibraryIdentifierMappingFactory>(),
            this,
            Resolve<IFailsafeCodedProtectionFactory>(),
            Resolve<ISupplementCachingFailsafeObjectFactory>(),
            ServiceContainer.WorkingContext.GetLibraryCreationMode()
         );
      }

      public ILibraryTracerBSignatureDescription CreateLibraryTracerBSignatureDescription(
         string ifCommentName,
         TracerExpectationType tracerExpectationType)
      {
         return new LibraryTracerBSignatureDescription( ifCommentName, tracerExpectationType );
      }
   }
}
