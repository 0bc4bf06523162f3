/*
 * Describes one column of an address-map grid (column id, caption, editor, painter and width) and
 * keeps static tables that translate ColumnId values to and from their string names and
 * relation-type codes to display strings. The static constructor fills both tables before any
 * member is used. ColumnIdString converts through the column table, so a column can be configured
 * by name. Only None, DX, F_DX and M_DX have relation strings, which are "", "DX", "F-DX" and
 * "M-DX".
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxAddressMapping
{
    public class PnDxAddressMapColumnSetup
    {
        internal enum ArrowDirection
        {
            Empty,
            Left,
            Right,
            Bidirectional
        }
        internal enum ColumnId
        {
            Empty,
            Icon,
            TransferAreaName,
            Type,
            ColumnFirstAddress,
            CommunicationDirection,
            Partner,
            ColumnSecondAddress,
            ColumnLength
        }
        /// <summary>
        /// Holds one distinct name for each ColumnId, so the reverse lookup by string is
        /// unambiguous.
        /// </summary>
        static readonly Dictionary<ColumnId, string> m_ColumnIdStrings;

        /// <summary>
        /// The explicit numeric values are the integer keys that the public
        /// GetRelationTypeString(int) overload accepts.
        /// </summary>
        internal enum RelationType
        {
            None = 0,
            CD = 1,
            DX = 2,
            F_MS = 10,
            F_CD = 11,
            F_DX = 12,
            F_DX_Mod = 13,
            TM = 20,
            M_MS = 30,
            M_CD = 31,
            M_DX = 32
        }

        /// <summary>
        /// Keyed by the enum's integer value, so both the enum overload and the int overload of
        /// GetRelationTypeString can read the same table.
        /// </summary>
        static readonly Dictionary<int, string> m_RelationTypes;

        static PnDxAddressMapColumnSetup()
        {
            // Column Ids
            m_ColumnIdStrings = new Dictionary<ColumnId, string>();
            m_ColumnIdStrings.Add(ColumnId.Empty, string.Empty);
            m_ColumnIdStrings.Add(ColumnId.Icon, "Icon");
            m_ColumnIdStrings.Add(ColumnId.TransferAreaName, "TransferAreaName");
            m_ColumnIdStrings.Add(ColumnId.Type, "Type");
            m_ColumnIdStrings.Add(ColumnId.ColumnFirstAddress, "ColumnFirstAddress");
            m_ColumnIdStrings.Add(ColumnId.CommunicationDirection, "CommunicationDirection");
            m_ColumnIdStrings.Add(ColumnId.Partner, "Partner");
            m_ColumnIdStrings.Add(ColumnId.ColumnSecondAddress, "ColumnSecondAddress");
            m_ColumnIdStrings.Add(ColumnId.ColumnLength, "ColumnLength");

            // Relation Types
            m_RelationTypes = new Dictionary<int, string>();
            m_RelationTypes.Add(Convert.ToInt32(RelationType.None), string.Empty);
            m_RelationTypes.Add(Convert.ToInt32(RelationType.DX), "DX");
            m_RelationTypes.Add(Convert.ToInt32(RelationType.F_DX), "F-DX");
            m_RelationTypes.Add(Convert.ToInt32(RelationType.M_DX), "M-DX");
        }

        internal static string GetColumnIdString(ColumnId columnId)
        {
            // Every ColumnId member is in the table, so this lookup fails only for a value cast
            // from an integer outside the enum.
            return m_ColumnIdStrings[columnId];
        }

        internal static ColumnId GetColumnIdFromString(string columnIdString)
        {
            // Linear search over the names; a string that matches none of them, including null,
            // falls through to ColumnId.Empty.
            foreach (KeyValuePair<ColumnId, string> pair in m_ColumnIdStrings)
            {
                if (pair.Value == columnIdString)
                    return pair.Key;
            }
            return ColumnId.Empty;
        }

        internal static string GetRelationTypeString(RelationType relationType)
        {
            // The indexer throws KeyNotFoundException for relation types without a string, for
            // example CD (1) or TM (20).
            return m_RelationTypes[Convert.ToInt32(relationType)];
        }

        public static string GetRelationTypeString(int relationType)
        {
            string relationTypeString;
            // The value must lie between 0 and 32 (M_DX) and also be in the table: 12 gives
            // "F-DX", 11 (F_CD) is in range but absent and gives the empty string, and 40 is out
            // of range and gives the empty string.
            if (relationType >= 0 && relationType <= Convert.ToInt32(RelationType.M_DX) && m_RelationTypes.TryGetValue(relationType, out relationTypeString))
                return relationTypeString;
            return string.Empty;
        }

        internal ColumnId ColumnIdValue
        {
            get; 
            set;
        }

        /// <summary>
        /// An unknown name assigned here is stored as ColumnId.Empty, so reading the property
        /// afterwards returns the empty string instead of that name.
        /// </summary>
        public string ColumnIdString
        {
            get
            {
                return GetColumnIdString(ColumnIdValue);
            }
            set
            {
                ColumnIdValue = GetColumnIdFromString(value);
            }
        }

        public MultiLanguageString Name
        {
            get;
            set;
        }

        public CellEditor Editor
        {
            get;
            set;
        }

        public CellPainter Painter
        {
            get;
            set;
        }

        public int Width
        {
            get;
            set;
        }

        public List<string> ComboBoxValues { get; }
    }
}
