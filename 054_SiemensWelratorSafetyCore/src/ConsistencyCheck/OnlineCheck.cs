/*
 * Base for consistency checks that compare a CPU's online data with the offline data.
 * CalculateInternalConsistencyState first assumes SoftwareConsistentDataInconsistent. If the
 * associated PLC is online, it then runs the password check followed by the derived class's
 * CheckForInconsistency; otherwise it reports CpuNotConnected. Temporary connections are closed at
 * the end in either case.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Exceptions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;
using System;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck
{
   /// <summary>This class is responsible for consistency checks of online data with the offline data.</summary>
   internal abstract class OnlineCheck : CheckBase
   {
      #region Fields

      /// <summary>The online cpu.</summary>
      protected readonly IUnspecificOnlineCpu m_OnlineCpu;
      /// <summary>The online F-Service (e.g. for determination of the online CPU or the IFOnlinePasswordUtilities).</summary>
      protected readonly IFailsafeOnlineService m_FailsafeOnlineService;

      #endregion

      protected override void CalculateInternalConsistencyState(bool useCachingIfPossible = true)
      {
         ConsistencyStateInternal = FailsafeConsistencyState.SoftwareConsistentDataInconsistent;

         // CheckPassword always sets the state before CheckForInconsistency runs.
         if (m_FailsafeOnlineService.IsAssociatedPlcOnline)
         {
            CheckPassword();
            CheckForInconsistency(useCachingIfPossible);
         }
         else
         {
            ConsistencyStateInternal = FailsafeConsistencyState.CpuNotConnected;
         }

         m_FailsafeOnlineService.CloseTemporaryConnections();
      }

      private void CheckPassword()
      {
         IFOnlinePasswordUtilities onlinePasswordUtilities = null;

         try
         {
            // If no connection can be made, the exception is swallowed and the utilities stay
            // null, which leads to ReleaseCheckFailed below.
            onlinePasswordUtilities = m_FailsafeOnlineService.GetOnlineFPasswordUtilities();
         }
         catch (FOnlineConnectionException)
         {
            //do nothing when no connection could be established, we will set online data
            // to inconsistent/not loaded
         }

         m_FailsafeOnlineService.CloseTemporaryConnections();

         // Only a reachable device that reports an F-program password yields
         // FProgramPasswordSetOnline; a failed connection or a missing password both give
         // ReleaseCheckFailed.
         if (onlinePasswordUtilities != null && onlinePasswordUtilities.DeviceHasFProgramPassword(true))
         {
            ConsistencyStateInternal = FailsafeConsistencyState.FProgramPasswordSetOnline;
         }
         else
         {
            ConsistencyStateInternal = FailsafeConsistencyState.ReleaseCheckFailed;
         }
      }

      protected abstract void CheckForInconsistency(bool useCachingIfPossible = true);


      protected OnlineCheck(ICpuBase cpu, IFailsafeOnlineService onlineService, IFailsafeSignatureService signatureService)
         : base(signatureService)
      {
         // A null cpu also fails this type test and so throws ArgumentException rather than
         // ArgumentNullException; signatureService is passed to the base without a check here.
         if (!(cpu is IUnspecificOnlineCpu))
         {
            throw new ArgumentException("no online cpu");
         }
         if (onlineService == null)
         {
            throw new ArgumentNullException(nameof(onlineService));
         }
         m_OnlineCpu = (IUnspecificOnlineCpu)cpu;
         m_FailsafeOnlineService = onlineService;
      }
   }
}
