// Stands in for the host framework's Siemens.Automation.OMSPlus IDs, as the PLC languages name them: the ids of the
// OMS+ object model, grouped (data block attributes, native objects, the operating states of a CPU). Nothing uses IDs
// itself as a type; callers name the groups inside it.
namespace Siemens.Automation.OMSPlus
{
    public static class IDs
    {
        public static class DB
        {
            /// <summary>The data block's structure signature: the attribute the data block check reads it by after testing for it (7733).</summary>
            public enum Attribute_Ids : uint
            {
                ATTRIBUTE_UC_STRUCTURE_SIGNATURE = 7733
            }
        }

        public static class NativeObjects
        {
            /// <summary>
            /// The native objects of a CPU: its persistent process image areas and the S7 counters and timers, with the
            /// object ids the download lists the same areas by (80, 81, 82 always; 83 when the PLC has counters, 84 when it
            /// has timers).
            /// </summary>
            public enum Ids : uint
            {
                omlPio_PersistentI = 80,
                omlPio_PersistentQ = 81,
                omlPio_PersistentM = 82,
                omlPio_S7Counters = 83,
                omlPio_S7Timers = 84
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
