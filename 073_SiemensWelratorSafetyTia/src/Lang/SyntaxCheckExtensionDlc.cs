/*
 * Acts as the identifier-client syntax check extension by passing each operand check to an
 * extension from IFlgSyntaxCheckFactory. OnPostAttach registers FlgSyntaxCheckFactory as that
 * factory. The extension is created on first use and cached, so the factory is asked once per
 * instance.
 */
extern alias Tags041;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Safety.Interface;
using BlockLogicError = Tags041::Siemens.Welrator.PlcLanguages.BlockLogic.BlockLogicError;
using IFlgSyntaxCheckFactory = global::Siemens.Welrator.Safety.Interface.Common.FailsafeSyntaxCheck.IFlgSyntaxCheckFactory;

namespace Siemens.Welrator.Safety.Tia.Lang
{
   internal class SyntaxCheckExtensionDlc : AbstractDlc, IIdentClientSyntaxCheckExtension
   {
      private IIdentClientSyntaxCheckExtension m_SyntaxCheckExtension;
      /// <summary>
      /// Lazy creation means the factory is resolved at the first CheckOperand call rather than at
      /// attach time.
      /// </summary>
      private IIdentClientSyntaxCheckExtension SyntaxCheckExtension => m_SyntaxCheckExtension ?? (m_SyntaxCheckExtension = this.Resolve<IFlgSyntaxCheckFactory>().CreateSyntaxCheckExtension());
      private SyntaxCheckExtensionDlc() { }

      protected override void OnPostAttach()
      {
         base.Register<IFlgSyntaxCheckFactory, FlgSyntaxCheckFactory>();
      }

      public bool CheckOperand(IIdent ident, IdentClientSyntaxCheckExtensionDataflowDirection pinDirection, out BlockLogicError blockLogicError, out string location)
      {
         // The result and both out values come unchanged from the delegated extension.
         return SyntaxCheckExtension.CheckOperand(ident, pinDirection, out blockLogicError, out location);
      }

   }
}
