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
    }
}
