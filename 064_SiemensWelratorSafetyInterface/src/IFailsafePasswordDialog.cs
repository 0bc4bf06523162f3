/*
 * Declares dialogs for entering a failsafe password and for confirming that safety mode is
 * disabled or a timer restarted, plus the data a password dialog context carries.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Security;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface
{
   public interface IFailsafePasswordDialog
   {
      /// <summary>
      /// Three overloads: CPU id only; id with name, password and password type; or id with a
      /// verify callback and an online CPU.
      /// </summary>
      bool OpenPasswordDialog(ObjectId cpuId, IWorkingContext workingContext);

      bool OpenPasswordDialog(ObjectId cpuId, string cpuName, IPassword password, IPasswordType passwordType, IWorkingContext workingContext);

      bool OpenPasswordDialog(ObjectId cpuId, IWorkingContext workingContext, VerifyPasswordCallback callback, IUnspecificOnlineCpu onlineCpu);

      /// <summary>
      /// Both confirmation dialogs take the collective program signature as a string and the
      /// controller target.
      /// </summary>
      bool OpenDisableSafetyModeConfirmationDialog(string collectiveProgramSignature, ICoreObject controllerTarget);
      bool OpenRestartTimerConfirmationDialog(string collectiveProgramSignature, ICoreObject controllerTarget);
   }

   /// <summary>
   /// Holds the same CPU id, name, password and password type that the second OpenPasswordDialog
   /// overload takes.
   /// </summary>
   public interface IFailsafePasswordDialogContext
   {
      ObjectId PlcId { get;}
      string PlcName { get; }
      IPassword Password { get; }
      IPasswordType PasswordType { get; }
   }
}
