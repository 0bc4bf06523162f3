/*
 * Models trigger kinds as a fixed set of shared objects, one per entry of a static lookup table
 * that is built when the class is first used. Each table entry pairs a trigger instance with the
 * debug mode and debug event it maps to. Callers get instances only through GetPredefinedTrigger.
 * The debug properties of an instance look up its own trigger type in that same table, while
 * Cyclic classifies a trigger from its type alone, without the table.
 */
using System.Collections.Generic;

using Siemens.Welrator.PlcLanguages.PLInterface;

using Siemens.Welrator.PlcLanguages.Infrastructure.Impl;
using Siemens.Welrator.PlcLanguages.PLInterface.PlcElementType;
using Siemens.Welrator.Engineering.Basics;

using MTCommon = Siemens.Welrator.PlcLanguages.VatService.Common;
using C = Siemens.Welrator.PlcLanguages.VatService.Common;

using PLDebug = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    /// <summary>
    /// The constructor is private, so instances can only be built inside this class, and every
    /// VarTrigger in use comes from the static table.
    /// </summary>
    public class VarTrigger : IVarTrigger, IVarTriggerInternal
    {
        /// <summary>
        /// Table value holding the single VarTrigger for one trigger type together with its debug
        /// settings. Because this is a struct, reading it from the dictionary yields a copy, but
        /// the copied reference still points at the same VarTrigger.
        /// </summary>
        private struct PreDefinedTriggerStruct
        {
            private VarTrigger m_PreDefinedVarTrigger;
            private DebugTriggerType m_DebugTriggerType;

            public PreDefinedTriggerStruct(PreDefinedTrigger triggerType, PLDebug.TriggerMode tMode, PLDebug.TriggerEvent tEvent)
            {
                // Calling the private constructor works here because this struct is nested inside
                // VarTrigger.
                m_PreDefinedVarTrigger = new VarTrigger(triggerType);
                m_DebugTriggerType = new DebugTriggerType(tMode, tEvent);
            }

            public VarTrigger PreDefinedVarTrigger { get { return m_PreDefinedVarTrigger; } }
            public DebugTriggerType DebugTriggerType { get { return m_DebugTriggerType; } }
        }

        /// <summary>
        /// Immutable pair of a debug trigger mode and event, set only in the constructor.
        /// </summary>
        private struct DebugTriggerType
        {
            private PLDebug.TriggerMode m_TriggerMode;
            private PLDebug.TriggerEvent m_TriggerEvent;

            public DebugTriggerType (PLDebug.TriggerMode tMode, PLDebug.TriggerEvent tEvent)
            {
                m_TriggerMode = tMode;
                m_TriggerEvent = tEvent;
            }

            public PLDebug.TriggerMode TriggerMode { get { return m_TriggerMode; } }
            public PLDebug.TriggerEvent TriggerEvent { get { return m_TriggerEvent; } }
        }

        /// <summary>
        /// a mapping between the predefined triggers and the debug options
        /// </summary>
        private static Dictionary<PreDefinedTrigger, PreDefinedTriggerStruct> m_VarTriggerDebugTriggerConnectionTable
            = new Dictionary<PreDefinedTrigger, PreDefinedTriggerStruct>
        {
            { PreDefinedTrigger.NoTrigger, new PreDefinedTriggerStruct(PreDefinedTrigger.NoTrigger, PLDebug.TriggerMode.Undefined, PLDebug.TriggerEvent.Undefined) },
            { PreDefinedTrigger.Cyclic, new PreDefinedTriggerStruct(PreDefinedTrigger.Cyclic, PLDebug.TriggerMode.Backup, PLDebug.TriggerEvent.Undefined) },
            { PreDefinedTrigger.CyclicWrite, new PreDefinedTriggerStruct(PreDefinedTrigger.CyclicWrite, PLDebug.TriggerMode.Write, PLDebug.TriggerEvent.Cyclic20ms) },
            { PreDefinedTrigger.CyclicWrite100ms, new PreDefinedTriggerStruct(PreDefinedTrigger.CyclicWrite100ms, PLDebug.TriggerMode.Write, PLDebug.TriggerEvent.Cyclic50ms) },
            { PreDefinedTrigger.CyclicWrite500ms, new PreDefinedTriggerStruct(PreDefinedTrigger.CyclicWrite500ms, PLDebug.TriggerMode.Write, PLDebug.TriggerEvent.Cyclic100ms) },
            { PreDefinedTrigger.CyclicWrite1s, new PreDefinedTriggerStruct(PreDefinedTrigger.CyclicWrite1s, PLDebug.TriggerMode.Write, PLDebug.TriggerEvent.Cyclic200ms) },
            { PreDefinedTrigger.MSCWrite, new PreDefinedTriggerStruct(PreDefinedTrigger.MSCWrite, PLDebug.TriggerMode.Backup, PLDebug.TriggerEvent.Cyclic50ms) },
            { PreDefinedTrigger.MSCWrite100ms, new PreDefinedTriggerStruct(PreDefinedTrigger.MSCWrite100ms, PLDebug.TriggerMode.Backup, PLDebug.TriggerEvent.Cyclic100ms) },
            { PreDefinedTrigger.MSCWrite500ms, new PreDefinedTriggerStruct(PreDefinedTrigger.MSCWrite500ms, PLDebug.TriggerMode.Backup, PLDebug.TriggerEvent.Cyclic200ms) }
        };


        // backing store properties
        PreDefinedTrigger m_TriggerType;
        public PLDebug.TriggerMode DebugTriggerMode
        {
            // PreDefined always returns true, so the value comes from the table. For example, an
            // MSCWrite trigger yields Backup here and Cyclic50ms from DebugTriggerEvent.
            get { return ( PreDefined ? m_VarTriggerDebugTriggerConnectionTable[m_TriggerType].DebugTriggerType.TriggerMode : PLDebug.TriggerMode.Undefined); }
        }
        public PLDebug.TriggerEvent DebugTriggerEvent
        {
            get { return (PreDefined ? m_VarTriggerDebugTriggerConnectionTable[m_TriggerType].DebugTriggerType.TriggerEvent : PLDebug.TriggerEvent.Undefined); }
        }

        /// <summary>
        /// disable instantiation
        /// </summary>
        private VarTrigger(PreDefinedTrigger triggerType)
        {
            // The trigger type is the only instance state; Name, Trigger, Cyclic and both debug
            // properties are all derived from it.
            m_TriggerType = triggerType;
        }

        /// <summary>
        /// Factory method for predefined triggers
        /// </summary>
        public static IVarTrigger GetPredefinedTrigger(PreDefinedTrigger triggerType)
        {
            // Every call with the same type returns the same shared instance. A type that has no
            // table entry makes the dictionary indexer throw KeyNotFoundException.
            return m_VarTriggerDebugTriggerConnectionTable[triggerType].PreDefinedVarTrigger;
        }


        /// <summary>
        /// Uses the enum member name, so a CyclicWrite1s trigger gives "CyclicWrite1s".
        /// </summary>
        public string Name { get { return m_TriggerType.ToString(); } }
        public bool PreDefined { get { return true; } }
        public PreDefinedTrigger Trigger { get { return m_TriggerType; } }

        /// <summary>
        /// True only for the four CyclicWrite variants. The NoTrigger, Cyclic and MSCWrite types
        /// give false, even those whose table event is a cyclic one, such as MSCWrite with
        /// Cyclic50ms.
        /// </summary>
        public bool Cyclic
        {
            get
            {
                //Cyclic write, Cyclic write 100ms, Cyclic write 500 ms, Cyclic write 1s
                if((PreDefinedTrigger.CyclicWrite == m_TriggerType) ||
                    (PreDefinedTrigger.CyclicWrite100ms == m_TriggerType) ||
                    (PreDefinedTrigger.CyclicWrite500ms == m_TriggerType) ||
                    (PreDefinedTrigger.CyclicWrite1s == m_TriggerType))
                {
                    return true;
                }

                return false;
            }
        }
    }
}
