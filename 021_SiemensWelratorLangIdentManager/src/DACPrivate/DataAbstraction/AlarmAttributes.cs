using System;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.DataAbstraction
{
   [Flags]
   internal enum AlarmAttributes : byte
   {
      None = 0x0,
      Alarm_InstanceRefId = 0x01,
      Alarm_IdPath = 0x02,

      /// <summary>
      /// 0x01 | 0x02 = 0x03.
      /// </summary>
      Alarm_Attributes = Alarm_InstanceRefId | Alarm_IdPath,
      // Members the PLC languages name that this copy lacked (values follow the last one).
      IdPath = Alarm_IdPath,
      RefId = Alarm_InstanceRefId,
   }
}
