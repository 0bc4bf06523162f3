/*
 * Generates a new failsafe base ID for a CPU through the hardware configuration layer. GetFCpu
 * takes the CPU from a SafetyBaseIdProvider command object and caches it in m_FCpu. The single
 * GenerateBaseId command then refuses to run while manual assignment or delayed transfer is
 * active. Otherwise it calls a named hardware-configuration method, whose boolean result becomes
 * the Ok or Nok return code.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SafetyBaseIdProvider;
using Siemens.Welrator.Safety.Openness.Browsable;
using Siemens.Welrator.Safety.Openness.Exceptions;

namespace Siemens.Welrator.Safety.Openness.Service
{
   internal class BaseIdProviderService : BaseOpennessCommandTarget, ISafetyBaseIdProviderLoader
   {
      private IFCpu m_FCpu;
      /// <summary>
      /// Name of the method invoked on the hardware configuration object through its BaseActions.
      /// </summary>
      private const string AcfMethodNamesGenerateSetDistributeBaseId = "GenerateSetDistributeBaseId";

      private BaseIdProviderService()
      {
      }

      protected override IEnumerable<string> Commands
      {
         get
         {
            yield return GenerateBaseId_CommandId;
         }
      }

      protected override CommandResult OnExecute(ICommand command, object commandObject)
      {
         if (command == null)
         {
            throw new ArgumentNullException("command");
         }
         if (!((ICommandTarget)this).IsResponsible(command))
         {
            return new CommandResult(CommandReturnCodes.NotSupported);
         }
         if (command.CommandID.Equals(GenerateBaseId_CommandId))
         {
            return ExecuteGenerateBaseId();
         }
         return new CommandResult(CommandReturnCodes.NotSupported);

      }

      protected override IFCpu GetFCpu(object commandObject)
      {
         SafetyBaseIdProvider safetyBaseIdProvider = commandObject as SafetyBaseIdProvider;
         if (safetyBaseIdProvider == null)
         {
            throw CreateInvalidCommandObjectTypeException("safetyBaseIdProvider");
         }
         m_FCpu = safetyBaseIdProvider.GetFCpu();
         if (!OpennessFCpuValidator.IsFCpuValid(m_FCpu))
         {
            throw new InvalidFCpuException();
         }
         return m_FCpu;
      }

      /// <summary>
      /// Only turns the boolean into a return code; exceptions thrown by CallGenerateBaseId are not
      /// caught here.
      /// </summary>
      CommandReturnCodes ISafetyBaseIdProviderLoader.GenerateBaseId()
      {
         if(!CallGenerateBaseId())
         {
            return CommandReturnCodes.Nok;
         }
         return CommandReturnCodes.Ok;
      }

      private bool CallGenerateBaseId()
      {
         // The facade is loaded by type name at run time; if loading yields null or another type,
         // the null-conditional leaves configBase null and the following check throws.
         Siemens.Welrator.HwConfiguration.Basics.Basics.IHwcnBasicsFacade hwcnFacade = WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as Siemens.Welrator.HwConfiguration.Basics.Basics.IHwcnBasicsFacade;
         Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase configBase = hwcnFacade?.GetConfigObject(m_FCpu.ExtractEncapsulatedCoreObject());
         if (configBase == null)
         {
            throw new InvalidOperationException("The hardware config object could be created from  hwcnFacade.");
         }
         Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.IMethodData methodData = configBase.HwcnBasicsFacade.CreateMethodData();
         methodData.Name = AcfMethodNamesGenerateSetDistributeBaseId;
         configBase.BaseActions.CallMethod(methodData);
         // The called method reports its outcome through methodData.ReturnValue, which is unboxed
         // as bool; false becomes Nok in GenerateBaseId.
         return (bool) methodData.ReturnValue;
      }

      private CommandResult ExecuteGenerateBaseId()
      {
         // When both flags are set, the manual-assignment message key is used because the
         // conditional tests it first.
         if (m_FCpu.IsFBaseIdManualAssigned || m_FCpu.IsFBaseIdTransferDelayed)
         {
            var exception = new BaseIdAttributeSetException(m_FCpu.IsFBaseIdManualAssigned ? "Failsafe_BaseIdManualAssignmentActive" : "Failsafe_BaseIdDelayedTransferActive");
            return new CommandResult(CommandReturnCodes.Nok, exception: exception);
         }

         return new CommandResult(((ISafetyBaseIdProviderLoader) this).GenerateBaseId());
      }
   }
}
