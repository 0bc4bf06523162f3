/*
 * Builds a fixed list of 26 UpdateInfoElement rows once, in the static constructor: six rows for
 * each of three counter GUIDs and two rows for each of four timer GUIDs. It then derives two
 * indexes from that list: the distinct type GUIDs in first-appearance order, and a map from each
 * PlusUniqueInstName entry to its row. The three static properties hand out these live
 * collections, not copies. Any exception while building, such as a repeated instance name,
 * surfaces as a TypeInitializationException on first access, and the class stays unusable
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.PlcLibrary.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.IECStarUpdate
{
    internal static class UpdateInfoTable
    {
        /// <summary>
        /// The key is an instance name from a row's PlusUniqueInstName and the value is that row.
        /// Each shown row adds exactly one name, e.g. "CTD_SINT" maps to the CTD row whose
        /// ParamTypeP is SInt.
        /// </summary>
        private static readonly Dictionary<string, IUpdateInfoElement> m_PlusUniqueInstName;
        /// <summary>
        /// Holds the distinct Guids converted from the rows' PlcLibElementTypeId, in the order each
        /// first appears, e.g. the six CTD rows add CTD_TypeGuid once, as the first entry.
        /// </summary>
        private static readonly List<Guid> m_LibraryObjIdToCheck;
        /// <summary>
        /// Rows are kept in insertion order, grouped by GUID, counters before timers, and
        /// InfoElementTable yields them in that order.
        /// </summary>
        private static readonly List<UpdateInfoElement> m_UpdateInfoTable;
        #region IEC Counter and Timer Type GUIDs

        /// <summary>
        /// These static field initializers run before the static constructor body, so the GUID
        /// fields are already set when the rows below are built.
        /// </summary>
        static readonly PlcLibElementTypeId CTD_TypeGuid = new PlcLibElementTypeId("1848195B-0D6D-4f9e-A65B-781815F31E0E");

        static readonly PlcLibElementTypeId CTUD_TypeGuid = new PlcLibElementTypeId("74EC3C79-B25F-4c42-9CA0-007A45F59F98");

        static readonly PlcLibElementTypeId TOF_TypeGuid = new PlcLibElementTypeId("8033204C-F4EC-40c8-9C85-844A55555CD3");

        static readonly PlcLibElementTypeId TON_TypeGuid = new PlcLibElementTypeId("C0F3A63C-E8C4-4cf8-9F27-BF788710E90B");

        static readonly PlcLibElementTypeId TONR_TypeGuid = new PlcLibElementTypeId("4E411A29-3601-4d98-9DBB-C9ABA4E55C95");

        static readonly PlcLibElementTypeId TP_TypeGuid = new PlcLibElementTypeId("2BC98669-196F-48c3-918F-5B86FF888F3F");

        #endregion

        /// <summary>
        /// A single list instance serves as ParamNameP for all CTD and CTUD rows. Because
        /// UpdateInfoElement keeps the reference, changing it through any of those twelve elements
        /// changes all of them, while each CTU row gets its own list with the same content.
        /// </summary>
        static readonly IList<string> g_CounterValueType = new List<string> { "value_type" };

        /// <summary>
        /// The table must be complete before the loop at the end, since both indexes are derived
        /// from it.
        /// </summary>
        static UpdateInfoTable()
        {
            m_UpdateInfoTable = new List<UpdateInfoElement>();

            #region IEC Counter and Timer SFB/FB

            #region IEC Counter Down

            // Arguments run: type GUID, parameter names, parameter types, empty operation lists,
            // classic number, classic names, SDT operand type, SDT names, multi-instance name and
            // unique instance names. A counter group's rows run Int, SInt, DInt, USInt, UInt,
            // UDInt with the matching IEC_*Counter operand type. In every row the multi-instance
            // name equals the first SDT name and the single unique name, e.g. "CTD_INT" here.
            m_UpdateInfoTable.Add(new UpdateInfoElement(CTD_TypeGuid, g_CounterValueType,
                new List<TypeClass> { TypeClass.Int }, new List<string>(), new List<string>(), 1, new List<string> { "CTD_SFB", "CTD", "SFB1" }, TypeClass.IEC_Counter,
                new List<string> { "CTD_INT", "IEC_COUNTER" }, "CTD_INT", new List<string> { "CTD_INT" }));

            // Only the Int row of a counter group carries the classic name list. The other widths
            // pass null but repeat the group's classic number, 1 for CTD.
            m_UpdateInfoTable.Add(new UpdateInfoElement(CTD_TypeGuid, g_CounterValueType,
                new List<TypeClass> { TypeClass.SInt }, new List<string>(), new List<string>(), 1, null, TypeClass.IEC_SCounter,
                new List<string> { "CTD_SINT", "IEC_SCOUNTER" }, "CTD_SINT", new List<string> { "CTD_SINT" }));

            m_UpdateInfoTable.Add(new UpdateInfoElement(CTD_TypeGuid, g_CounterValueType,
                new List<TypeClass> { TypeClass.DInt }, new List<string>(), new List<string>(), 1, null, TypeClass.IEC_DCounter,
                new List<string> { "CTD_DINT", "IEC_DCOUNTER" }, "CTD_DINT", new List<string> { "CTD_DINT" }));

            m_UpdateInfoTable.Add(new UpdateInfoElement(CTD_TypeGuid, g_CounterValueType,
                new List<TypeClass> { TypeClass.USInt }, new List<string>(), new List<string>(), 1, null, TypeClass.IEC_USCounter,
                new List<string> { "CTD_USINT", "IEC_USCOUNTER" }, "CTD_USINT", new List<string> { "CTD_USINT" }));

            m_UpdateInfoTable.Add(new UpdateInfoElement(CTD_TypeGuid, g_CounterValueType,
                new List<TypeClass> { TypeClass.UInt }, new List<string>(), new List<string>(), 1, null, TypeClass.IEC_UCounter,
                new List<string> { "CTD_UINT", "IEC_UCOUNTER" }, "CTD_UINT", new List<string> { "CTD_UINT" }));

            m_UpdateInfoTable.Add(new UpdateInfoElement(CTD_TypeGuid, g_CounterValueType,
                new List<TypeClass> { TypeClass.UDInt }, new List<string>(), new List<string>(), 1, null, TypeClass.IEC_UDCounter,
                new List<string> { "CTD_UDINT", "IEC_UDCOUNTER" }, "CTD_UDINT", new List<string> { "CTD_UDINT" }));

            #endregion

            #region IEC Counter Up

            // CTU repeats an inline GUID string in all six rows and builds a fresh "value_type"
            // list per row. The GUID index still gets one entry for it, because Contains compares
            // Guid values rather than instances.
            m_UpdateInfoTable.Add(new UpdateInfoElement(new PlcLibElementTypeId("0061EF7D-4E79-417b-91B7-CB66AC63D6C8"), new List<string> { "value_type" },
                new List<TypeClass> { TypeClass.Int }, new List<string>(), new List<string>(), 0, new List<string> { "CTU_SFB", "CTU", "SFB0" }, TypeClass.IEC_Counter,
                new List<string> { "CTU_INT", "IEC_COUNTER" }, "CTU_INT", new List<string> { "CTU_INT" }));

            m_UpdateInfoTable.Add(new UpdateInfoElement(new PlcLibElementTypeId("0061EF7D-4E79-417b-91B7-CB66AC63D6C8"), new List<string> { "value_type" },
                new List<TypeClass> { TypeClass.SInt }, new List<string>(), new List<string>(), 0, null, TypeClass.IEC_SCounter,
                new List<string> { "CTU_SINT", "IEC_SCOUNTER" }, "CTU_SINT", new List<string> { "CTU_SINT" }));

            m_UpdateInfoTable.Add(new UpdateInfoElement(new PlcLibElementTypeId("0061EF7D-4E79-417b-91B7-CB66AC63D6C8"), new List<string> { "value_type" },
                new List<TypeClass> { TypeClass.DInt }, new List<string>(), new List<string>(), 0, null, TypeClass.IEC_DCounter,
                new List<string> { "CTU_DINT", "IEC_DCOUNTER" }, "CTU_DINT", new List<string> { "CTU_DINT" }));

            m_UpdateInfoTable.Add(new UpdateInfoElement(new PlcLibElementTypeId("0061EF7D-4E79-417b-91B7-CB66AC63D6C8"), new List<string> { "value_type" },
                new List<TypeClass> { TypeClass.USInt }, new List<string>(), new List<string>(), 0, null, TypeClass.IEC_USCounter,
                new List<string> { "CTU_USINT", "IEC_USCOUNTER" }, "CTU_USINT", new List<string> { "CTU_USINT" }));

            m_UpdateInfoTable.Add(new UpdateInfoElement(new PlcLibElementTypeId("0061EF7D-4E79-417b-91B7-CB66AC63D6C8"), new List<string> { "value_type" },
                new List<TypeClass> { TypeClass.UInt }, new List<string>(), new List<string>(), 0, null, TypeClass.IEC_UCounter,
                new List<string> { "CTU_UINT", "IEC_UCOUNTER" }, "CTU_UINT", new List<string> { "CTU_UINT" }));

            m_UpdateInfoTable.Add(new UpdateInfoElement(new PlcLibElementTypeId("0061EF7D-4E79-417b-91B7-CB66AC63D6C8"), new List<string> { "value_type" },
                new List<TypeClass> { TypeClass.UDInt }, new List<string>(), new List<string>(), 0, null, TypeClass.IEC_UDCounter,
                new List<string> { "CTU_UDINT", "IEC_UDCOUNTER" }, "CTU_UDINT", new List<string> { "CTU_UDINT" }));

            #endregion

            #region IEC Counter Up/Down

            m_UpdateInfoTable.Add(new UpdateInfoElement(CTUD_TypeGuid, g_CounterValueType,
                new List<TypeClass> { TypeClass.Int }, new List<string>(), new List<string>(), 2, new List<string> { "CTUD_SFB", "CTUD", "SFB2" }, TypeClass.IEC_Counter,
                new List<string> { "CTUD_INT", "IEC_COUNTER" }, "CTUD_INT", new List<string> { "CTUD_INT" }));

            m_UpdateInfoTable.Add(new UpdateInfoElement(CTUD_TypeGuid, g_CounterValueType,
                new List<TypeClass> { TypeClass.SInt }, new List<string>(), new List<string>(), 2, null, TypeClass.IEC_SCounter,
                new List<string> { "CTUD_SINT", "IEC_SCOUNTER" }, "CTUD_SINT", new List<string> { "CTUD_SINT" }));

            m_UpdateInfoTable.Add(new UpdateInfoElement(CTUD_TypeGuid, g_CounterValueType,
                new List<TypeClass> { TypeClass.DInt }, new List<string>(), new List<string>(), 2, null, TypeClass.IEC_DCounter,
                new List<string> { "CTUD_DINT", "IEC_DCOUNTER" }, "CTUD_DINT", new List<string> { "CTUD_DINT" }));

            m_UpdateInfoTable.Add(new UpdateInfoElement(CTUD_TypeGuid, g_CounterValueType,
                new List<TypeClass> { TypeClass.USInt }, new List<string>(), new List<string>(), 2, null, TypeClass.IEC_USCounter,
                new List<string> { "CTUD_USINT", "IEC_USCOUNTER" }, "CTUD_USINT", new List<string> { "CTUD_USINT" }));

            m_UpdateInfoTable.Add(new UpdateInfoElement(CTUD_TypeGuid, g_CounterValueType,
                new List<TypeClass> { TypeClass.UInt }, new List<string>(), new List<string>(), 2, null, TypeClass.IEC_UCounter,
                new List<string> { "CTUD_UINT", "IEC_UCOUNTER" }, "CTUD_UINT", new List<string> { "CTUD_UINT" }));

            m_UpdateInfoTable.Add(new UpdateInfoElement(CTUD_TypeGuid, g_CounterValueType,
                new List<TypeClass> { TypeClass.UDInt }, new List<string>(), new List<string>(), 2, null, TypeClass.IEC_UDCounter,
                new List<string> { "CTUD_UDINT", "IEC_UDCOUNTER" }, "CTUD_UDINT", new List<string> { "CTUD_UDINT" }));

            #endregion

            #region IEC Timer TOF

            // Each timer group has a Time row and an LTime row, paired with IEC_Timer and
            // IEC_LTimer. Where a classic name list is present, its last entry is "SFB" followed
            // by the row's classic number, as in the counter groups: "SFB5" with 5 here.
            m_UpdateInfoTable.Add(new UpdateInfoElement(TOF_TypeGuid, new List<string> { "time_type" },
                new List<TypeClass> { TypeClass.Time }, new List<string>(), new List<string>(), 5, new List<string> { "TOF_SFB", "TOF", "SFB5" }, TypeClass.IEC_Timer,
                new List<string> { "TOF_TIME", "IEC_TIMER" }, "TOF_TIME", new List<string> { "TOF_TIME" }));

            // Every LTime row passes -1 as its classic number together with a null classic name
            // list.
            m_UpdateInfoTable.Add(new UpdateInfoElement(TOF_TypeGuid, new List<string> { "time_type" },
                new List<TypeClass> { TypeClass.LTime }, new List<string>(), new List<string>(), -1, null, TypeClass.IEC_LTimer,
                new List<string> { "TOF_LTIME", "IEC_LTIMER" }, "TOF_LTIME", new List<string> { "TOF_LTIME" }));

            #endregion

            #region IEC Timer TON

            m_UpdateInfoTable.Add(new UpdateInfoElement(TON_TypeGuid, new List<string> { "time_type" },
                new List<TypeClass> { TypeClass.Time }, new List<string>(), new List<string>(), 4, new List<string> { "TON_SFB", "TON", "SFB4" }, TypeClass.IEC_Timer,
                new List<string> { "TON_TIME", "IEC_TIMER" }, "TON_TIME", new List<string> { "TON_TIME" }));

            m_UpdateInfoTable.Add(new UpdateInfoElement(TON_TypeGuid, new List<string> { "time_type" },
                new List<TypeClass> { TypeClass.LTime }, new List<string>(), new List<string>(), -1, null, TypeClass.IEC_LTimer,
                new List<string> { "TON_LTIME", "IEC_LTIMER" }, "TON_LTIME", new List<string> { "TON_LTIME" }));

            #endregion

            #region IEC Timer TONR

            // Unlike the other timer groups, the TONR Time row also passes -1 and null, so no TONR
            // row has a classic name list.
            m_UpdateInfoTable.Add(new UpdateInfoElement(TONR_TypeGuid, new List<string> { "time_type" },
                new List<TypeClass> { TypeClass.Time }, new List<string>(), new List<string>(), -1, null, TypeClass.IEC_Timer,
                new List<string> { "TONR_TIME", "IEC_TIMER" }, "TONR_TIME", new List<string> { "TONR_TIME" }));

            m_UpdateInfoTable.Add(new UpdateInfoElement(TONR_TypeGuid, new List<string> { "time_type" },
                new List<TypeClass> { TypeClass.LTime }, new List<string>(), new List<string>(), -1, null, TypeClass.IEC_LTimer,
                new List<string> { "TONR_LTIME", "IEC_LTIMER" }, "TONR_LTIME", new List<string> { "TONR_LTIME" }));

            #endregion

            #region IEC Timer TP

            m_UpdateInfoTable.Add(new UpdateInfoElement(TP_TypeGuid, new List<string> { "time_type" },
                new List<TypeClass> { TypeClass.Time }, new List<string>(), new List<string>(), 3, new List<string> { "TP_SFB", "TP", "SFB3" }, TypeClass.IEC_Timer,
                new List<string> { "TP_TIME", "IEC_TIMER" }, "TP_TIME", new List<string> { "TP_TIME" }));

            m_UpdateInfoTable.Add(new UpdateInfoElement(TP_TypeGuid, new List<string> { "time_type" },
                new List<TypeClass> { TypeClass.LTime }, new List<string>(), new List<string>(), -1, null, TypeClass.IEC_LTimer,
                new List<string> { "TP_LTIME", "IEC_LTIMER" }, "TP_LTIME", new List<string> { "TP_LTIME" }));

            #endregion

            #endregion

            // The row count, 26, is an upper bound for both indexes: there is at most one Guid per
            // row and, with the shown data, exactly one instance name per row.
            m_LibraryObjIdToCheck = new List<Guid>(m_UpdateInfoTable.Count);
            m_PlusUniqueInstName = new Dictionary<string, IUpdateInfoElement>(m_UpdateInfoTable.Count);
            foreach (IUpdateInfoElement element in m_UpdateInfoTable)
            {
                // List.Contains is a linear scan, which keeps the Guid index in first-appearance
                // order. Duplicate GUIDs across rows are skipped here.
                if (!m_LibraryObjIdToCheck.Contains((Guid)element.Guid))
                {
                    m_LibraryObjIdToCheck.Add((Guid)element.Guid);
                }

                // A row may hold null here because UpdateInfoElement does not check this list.
                // Such a row would simply add no keys.
                if (element.PlusUniqueInstName != null)
                {
                    foreach (string instance in element.PlusUniqueInstName)
                    {
                        // Dictionary.Add throws ArgumentException on a repeated key, so two rows
                        // naming the same unique instance abort static initialization rather than
                        // one replacing the other.
                        m_PlusUniqueInstName.Add(instance, element);
                    }
                }
            }
        }

        /// <summary>
        /// Returns the underlying List typed as IEnumerable, so callers enumerate the rows in
        /// insertion order.
        /// </summary>
        public static IEnumerable<IUpdateInfoElement> InfoElementTable
        {
            get { return m_UpdateInfoTable; }
        }

        /// <summary>
        /// The live list is returned, so an Add or Remove by a caller changes it for every later
        /// user.
        /// </summary>
        public static List<Guid> LibraryObjIdToCheck
        {
            get { return m_LibraryObjIdToCheck; }
        }

        /// <summary>
        /// The keys use the default string comparer, so "ctd_int" does not match "CTD_INT". The
        /// indexer throws KeyNotFoundException for a name not in the table, while TryGetValue
        /// returns false.
        /// </summary>
        public static Dictionary<string, IUpdateInfoElement> PlusUniqueInstName
        {
            get { return UpdateInfoTable.m_PlusUniqueInstName; }
        }
    }
}
