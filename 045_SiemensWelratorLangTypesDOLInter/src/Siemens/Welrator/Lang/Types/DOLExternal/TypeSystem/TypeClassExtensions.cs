namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    public static class TypeClassExtensions
    {
        /// <summary>
        /// Whether the type class is one of the alarm and notify types of message blocks.
        /// </summary>
        public static bool IsAlarmDataType(this TypeClass type)
        {
            switch (type)
            {
                case TypeClass.Alarm:
                case TypeClass.ALARM:
                case TypeClass.Alarm_8:
                case TypeClass.Alarm_8P:
                case TypeClass.Alarm_S:
                case TypeClass.Alarm_SQ:
                case TypeClass.Alarm_DQ:
                case TypeClass.Notify:
                case TypeClass.Notify_8P:
                case TypeClass.Alarm_Base_Type:
                case TypeClass.NT_ALARM_TYPE:
                case TypeClass.MC7_ALARM:
                case TypeClass.DCS_ALARM:
                case TypeClass.TY_C_Alarm:
                case TypeClass.TY_C_Alarm_8:
                case TypeClass.TY_C_Alarm_8p:
                case TypeClass.TY_C_Alarm_s:
                case TypeClass.TY_C_Alarm_t:
                case TypeClass.TY_C_Alarm_SD:
                    return true;
            }
            return false;
        }

        private static readonly System.Collections.Generic.HashSet<TypeClass> s_IecCounterTypes = new System.Collections.Generic.HashSet<TypeClass>
        {
            TypeClass.IEC_COUNTER, TypeClass.IEC_SCOUNTER, TypeClass.IEC_DCOUNTER, TypeClass.IEC_LCOUNTER, TypeClass.IEC_UCOUNTER,
            TypeClass.IEC_USCOUNTER, TypeClass.IEC_UDCOUNTER, TypeClass.IEC_ULCOUNTER, TypeClass.IEC_Counter, TypeClass.IEC_SCounter,
            TypeClass.IEC_DCounter, TypeClass.IEC_UCounter, TypeClass.IEC_USCounter, TypeClass.IEC_UDCounter,
        };

        private static readonly System.Collections.Generic.HashSet<TypeClass> s_IecTimerTypes = new System.Collections.Generic.HashSet<TypeClass>
        {
            TypeClass.IEC_TIMER, TypeClass.IEC_LTIMER, TypeClass.IEC_Timer, TypeClass.IEC_LTimer,
        };

        /// <summary>Whether the type class is one of the IEC counters (the system data types of the counter instructions).</summary>
        public static bool IsIecCounterDataType(this TypeClass type)
        {
            return s_IecCounterTypes.Contains(type);
        }

        /// <summary>Whether the type class is one of the IEC timers (the system data types of the timer instructions).</summary>
        public static bool IsIecTimerDataType(this TypeClass type)
        {
            return s_IecTimerTypes.Contains(type);
        }

        /// <summary>Whether the type class is a system data type: the IEC counters and timers, the alarms, the DTL and the SDT.</summary>
        public static bool IsSystemDataType(this TypeClass type)
        {
            return type.IsIecCounterDataType() || type.IsIecTimerDataType() || type.IsAlarmDataType() || type == TypeClass.DTL || type == TypeClass.SDT;
        }
    }
}
