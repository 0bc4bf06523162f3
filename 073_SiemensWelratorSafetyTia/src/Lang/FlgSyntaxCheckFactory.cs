/*
 * Chooses the syntax check for FLG code blocks. A block gets the failsafe syntax check only when
 * its working context is not the ESafetyObject environment and its controller target can be
 * created as an IFCpu. Otherwise it gets the standard check registered under a literal identifier.
 * It also hands out the identifier-client syntax check extension. All three services are
 * registered in RegisterServices.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.FailsafeSyntaxCheck;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Tia.Lang
{
   internal class FlgSyntaxCheckFactory : AbstractFactory, IFlgSyntaxCheckFactory
   {
      public  FlgSyntaxCheckFactory(IServiceContainer serviceContainer)
         :base(serviceContainer)
      { }

      protected override void RegisterServices()
      {
         // The standard check is registered by a literal name rather than a Dlcs entry.
         this.Register<IFLGSyntaxCheck>("BlockLogic.FLGSyntaxCheck");
         this.Register<ISyntaxCheckFailsafeImplementation>(Dlcs.SyntaxCheckFailsafeImplementation);
         this.Register<IIdentClientSyntaxCheckExtension>(Dlcs.SyntaxCheckExtensionImplementation);
      }

      public IFLGSyntaxCheck CreateFlgSyntaxCheck(ICodeBlock codeBlock)
      {
         if (IsValidFailsafeContext(codeBlock))
         {
            return this.Resolve<ISyntaxCheckFailsafeImplementation>();
         }

         return CreateStandardFlgSyntaxCheck();
      }

      public IFLGSyntaxCheck CreateStandardFlgSyntaxCheck()
      {
         return this.Resolve<IFLGSyntaxCheck>();
      }

      public IIdentClientSyntaxCheckExtension CreateSyntaxCheckExtension()
      {
         return this.Resolve<IIdentClientSyntaxCheckExtension>();
      }

      private bool IsValidFailsafeContext(ICodeBlock codeBlock)
      {
         // sf is true when the context is not ESafetyObject. Because of short-circuiting, the
         // TryCreate call on the next line is attempted only in that case.
         var sf = codeBlock.GetWorkingContext().WorkingContextEnvironment != Automation.Basics.WorkingContextEnvironment.ESafetyObject;
         // The created IFCpu is discarded, since only whether the target is a failsafe CPU matters
         // here.
         return sf && this.Resolve<IFailsafeObjectFactory>().TryCreate(codeBlock.ControllerTarget, out IFCpu _);
      }
   }
}
