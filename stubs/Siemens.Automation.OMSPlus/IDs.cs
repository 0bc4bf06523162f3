// Stands in for the host framework's Siemens.Automation.OMSPlus IDs, as the PLC languages name them: the ids of the
// OMS+ object model, grouped (data block attributes, native objects, the operating states of a CPU). Nothing uses IDs
// itself as a type; callers name the groups inside it.
namespace Siemens.Automation.OMSPlus
{
    public static class IDs
    {
        public static class DB
        {
            public enum Attribute_Ids : uint
            {
                ATTRIBUTE_UC_STRUCTURE_SIGNATURE = 1
            }
        }

        public static class NativeObjects
        {
            /// <summary>The native objects of a CPU: its persistent process image areas and the S7 counters and timers.</summary>
            public enum Ids : uint
            {
                omlPio_PersistentI = 1,
                omlPio_PersistentQ,
                omlPio_PersistentM,
                omlPio_S7Counters,
                omlPio_S7Timers
            }
        }

        public static class AS_Types_Enumeration
        {
            public enum AS_OperatingState
            {
                OB_NO_STATE = 0,
                OB_STOP,
                OB_RESTART,
                OB_DEFECT
            }
        }
    }
}
