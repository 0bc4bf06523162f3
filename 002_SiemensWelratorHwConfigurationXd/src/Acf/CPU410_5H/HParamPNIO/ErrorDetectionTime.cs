using System;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.CPU410_5H.HParamPNIO
{
    /// <summary>
    /// Calculator to determine times asociated with value: ErrorDetectionTime.ReducedWatchdogTime
    /// </summary>
   internal class ErrorDetectionTime
   {
      #region Constants from Formula
      /// <summary>
      /// t reak min.kurz
      /// </summary>
      public const Int64 T_REA_D_MIN = 10000; //10 ms

      /// <summary>
      /// t cpu vl
      /// </summary>
      public const Int64 T_CPU_DELAY = 2000; //2 ms

      /// <summary>
      /// t cpu laufzeit quitt
      /// </summary>
      public const Int64 T_CPU_LAUFZEIT_QUITT = 1000; //1 ms

      /// <summary>
      /// cpu sync
      /// </summary>
      public const Int64 T_CPU_SYNC = 500; //500 µs

      /// <summary>
      /// t ob86 def
      /// </summary>
      public const Int64 T_OB86_DEF = 1000; //1 ms

      //Hardcoded - used for calculation, but appearently limited in the code to this value

      /// <summary>
      /// t ob70 def
      /// </summary>
      public const Int64 T_OB70_DEF = 1000; //1 ms

      /// <summary>
      /// t cpu_ACK_min
      /// </summary>
      public const Int64 T_CPU_IM_QUIT = 500; //500 µs

              /// <summary>
      /// t CPU VZK AUFTR
      /// </summary>
      public const Int64 T_CPU_VZK_AUFTR = 500; //500 µs

      /// <summary>
      /// t CPU SU
      /// </summary>
      public const Int64 T_CPU_SU = 4000; //4 ms

      /// <summary>
      /// t CPU_Loss_min
      /// </summary>
      public const Int64 TCPU_LOSS = 35000; //35 ms

      /// <summary>
      /// t reac
      /// </summary>
      public const Int64 TREAC = 100000; //100 ms

      /// <summary>
      /// t ob86 far
      /// </summary>
      public const Int64 TOB86_FAR = 1000; //1 ms

      /// <summary>
      /// t ob86 near
      /// </summary>
      public const Int64 TOB86_NEAR = 1000; //1 ms

      /// <summary>
      /// t ob70 far
      /// </summary>
      public const Int64 TOB70_FAR = 1000; //1 ms

      /// <summary>
      /// t ob70 near
      /// </summary>
      public const Int64 TOB70_NEAR = 1000; //1 ms

      #endregion

      #region Properties

      /// <summary>
      /// Basic Update Time of the configured subnet [ns]
      /// </summary>
      public Int64 UpdateTime { get; set; }

      /// <summary>
      /// Watchdog factor of the configured subnet
      /// </summary>
      public Int64 WatchdogFactor { get; set; }

      /// <summary>
      /// Watchdog time of the configured subnet [ms]
      /// </summary>
      public Int64 WatchdogTime { get; set; }

      /// <summary>
      /// Time to switchover of the system [ms]
      /// </summary>
      public Int64 SwitchoverTime { get; set; }

      /// <summary>
      /// Number of S1 devices in the subnet
      /// </summary>
      public Int64 NumberOfS1Devices { get; set; }

      /// <summary>
      /// Number of redundant devices(H-Sync Module)
      /// </summary>
      public Int64 NumberOfRedundantDevices { get; set; }

      #endregion

      /// <summary>
      /// Constructor of the ErrorDetectionTime.
      /// </summary>
      public ErrorDetectionTime(Int64 updateTime, Int64 watchdogFactor, Int64 watchdogTime, Int64 switchOverTime, Int64 numberOfS1Devices, Int64 numberOfRedundantDevices)
      {
         // Values are stored as given with no range check; the time values are added up in the
         // same unit as the constants, so all inputs must use that unit.
         UpdateTime = updateTime;
         WatchdogFactor = watchdogFactor;
         WatchdogTime = watchdogTime;
         SwitchoverTime = switchOverTime;
         NumberOfS1Devices = numberOfS1Devices;
         NumberOfRedundantDevices = numberOfRedundantDevices;
      }

      /// <summary>
      /// Calculate the Required Reduced Watchdog Time
      /// </summary>
      /// <remarks>
      /// The Generated time is rounded-down.
      /// </remarks>
      public Int64 Calculate(Int64 m_TimeToSwitchProzessConnectAndUpdate, string hsyncTypeName, Int64 cpuQuitProcessTime, bool isEt200FamilyIM)
      {
         //according to the formula a device can be a PLC or an IO Device (S1, Redundant): for any of them a total time is calculated and the biggest from the 2 bellow will be retruned;
         Int64 tLineDelay = GetLineDelayTime();    //t LineDelay = updateTime + TCPU LOSS 
         // The device path counts UpdateTime twice: once here and once inside
         // GetErrorDetectionTime.
         Int64 tDeviceDelay = GetDeviceDelayTime(); //tDeviceDelay = updateTime + t faildevice
         Int64 tCpuAcknowledge = GetCpuAcknowledgmentTime();

         // Redundant-device path: device delay, plus the per-device sync switchover sums, plus two
         // watchdog times and the switchover time, plus 3000 per redundant device for
         // acknowledgement.
         Int64 tDeviceRedundant = tDeviceDelay +
             GetTotalSwitchoverTimeOfCpu(hsyncTypeName) +
             WatchdogTime + SwitchoverTime +
             WatchdogTime +
             tCpuAcknowledge;

         // S1 path: line delay plus T_CPU_SU, the same watchdog and switchover terms, and the
         // caller's cpuQuitProcessTime in place of the per-device acknowledgement.
         Int64 tDeviceS1 = tLineDelay + T_CPU_SU +
             WatchdogTime + SwitchoverTime +
             WatchdogTime +
             cpuQuitProcessTime;

         Int64 redundantDevice = tDeviceRedundant;
         // Of the two paths, the larger total wins. On a tie the redundant total is kept, which
         // has the same value.
         if (tDeviceS1 > tDeviceRedundant)
         {
            redundantDevice = tDeviceS1;
         }

         //IM switching to Ring after X351: tDevice - m_TimeSwitchESRing
           //ET200SP IM REVD 151-OPNS/ RevG 151-4HU04
         if (isEt200FamilyIM)
         {
            // No lower bound is applied, so a large subtraction can make the result negative
            // before rounding.
            redundantDevice = redundantDevice - m_TimeToSwitchProzessConnectAndUpdate;
         }

         //round down decimal
         return (Int64)Math.Floor(redundantDevice / 10000.0) * 10;
      }

      /// <summary>
      /// Gets the delay time of set-up the error detection time on device [ns]
      /// </summary>
      private Int64 GetErrorDetectionTime()
      {
         // Reaction time is at least T_REA_D_MIN, so this sum is never below 10000 + UpdateTime +
         // TREAC.
         return GetReactionTimeOfDevice() + UpdateTime + TREAC;
      }

      /// <summary>
      /// Gets the delay time of the diagnoses interrupt (OB_FAULT) [ns]
      /// </summary>
      private Int64 GetLineDelayTime()
      {
         return UpdateTime + TCPU_LOSS;
      }

      /// <summary>
      /// Gets the delay time of the diagnoses interrupt (OB_FAULT) [ns]
      /// </summary>
      private Int64 GetDeviceDelayTime()
      {
         return UpdateTime + GetErrorDetectionTime();
      }

      /// <summary>
      /// Gets the switch time of CPU [ns]
      /// </summary>
      private Int64 GetCpuAcknowledgmentTime()
      {
            //each redundant device needs to be acknowledged: 3 ms per device
         return NumberOfRedundantDevices * 3000;
      }

      /// <summary>
      /// Gets the minimum reaction time of the devices [ns]
      /// </summary>
      private Int64 GetReactionTimeOfDevice()
      {
         // Example: UpdateTime 1000 and WatchdogFactor 3 give 1000 * 6 = 6000. That is below
         // T_REA_D_MIN, so 10000 is used.
         Int64 watchTimeRedundevice = UpdateTime * (WatchdogFactor + 3);

         return (watchTimeRedundevice > T_REA_D_MIN ? watchTimeRedundevice : T_REA_D_MIN);
      }

      /// <summary>
      /// Gets the total time of all switch times of CPU [ns]
      /// </summary>
      private Int64 GetTotalSwitchoverTimeOfCpu(string hsyncTypeName)
      {
         return GetSwitchoverTimeOfCpuInterfaces(hsyncTypeName) + GetSwitchoverTimeOfCpu(hsyncTypeName);
      }

      /// <summary>
      /// Gets the switch time of all S1 interfaces on this CPU [ns]
      /// </summary>
      private Int64 GetSwitchoverTimeOfCpuInterfaces(string hsyncTypeName)
      {
         Int64 num = NumberOfS1Devices;
         Int64 switchTimeLocalDia = T_OB70_DEF;

         // The name comparisons are exact and case-sensitive; any other name keeps T_OB70_DEF. All
         // constants involved are currently 1000, so the branch does not change the result.
         if (hsyncTypeName == "H-Sync Module, far")
         {
            switchTimeLocalDia = TOB70_FAR;
         }
         else if (hsyncTypeName == "H-Sync Module XTR, near"
             || hsyncTypeName == "H-Sync Module, near")
         {
            switchTimeLocalDia = T_OB86_DEF;
         }

         // Each S1 device adds two T_CPU_SYNC plus the selected local time. For example, 4 devices
         // give 4 * (500 + 1000 + 500) = 8000.
         return num * (T_CPU_SYNC + switchTimeLocalDia + T_CPU_SYNC);
      }
      /// <summary>
      /// Gets the switch time of all devices on this CPU [ns]
      /// </summary>
      private Int64 GetSwitchoverTimeOfCpu(string hsyncTypeName)
      {
         Int64 switchTimeLocalDia = T_OB70_DEF;

         if (hsyncTypeName == "H-Sync Module, far")
         {
            switchTimeLocalDia = TOB70_FAR;
         }
         else if (hsyncTypeName == "H-Sync Module XTR, near"
             || hsyncTypeName == "H-Sync Module, near")
         {
            switchTimeLocalDia = T_OB86_DEF;
         }

         // Each redundant device adds T_OB70_DEF, the selected local time and one T_CPU_SYNC. For
         // example, 2 devices give 2 * 2500 = 5000.
         return NumberOfRedundantDevices * (T_OB70_DEF + switchTimeLocalDia + T_CPU_SYNC);
      }
   }
}
