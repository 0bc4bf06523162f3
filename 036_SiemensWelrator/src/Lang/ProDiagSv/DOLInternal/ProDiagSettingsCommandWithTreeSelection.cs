namespace Siemens.Welrator.Lang.ProDiagSv.DOLInternal
{
    /// <summary>
    /// Keys and types for a command that opens the supervision settings tree at a chosen node and
    /// field.
    /// </summary>
    public static class ProDiagSettingsCommandWithTreeSelection {
        /// <summary>
        /// SupervisionSettingsNodeType has to contain a string specifying the requested supervision settings node.
        /// Possible requested node types are available in <see cref="SupervisionSettingsNode"/>.
        /// </summary>
        public const string SupervisionSettingsNodeType = "SupervisionSettingsNodeType";
        /// <summary>
        /// SupervisionSettingsFieldSelectionInfo has to contain a proper <see cref="FieldSelectionInfo"/> specifying the
        /// field and row to select or edit in the requested supervision settings node.
        /// </summary>
        public const string SupervisionSettingsFieldSelectionInfo = "SupervisionSettingsFieldSelectionInfo";

        public class FieldSelectionInfo {
            public string Field { get; }
            /// <summary>
            /// For zero based commands: 
            /// Zero means that the command is a non-table command for the node without row specification, 
            /// 1 is the first line of a table etc.
            /// For zero based commands this means the following:
            /// Negative numbers specify that this is a non-table command for the node where you want to set the column further right.
            /// Note: -1 and 0 specify both that this is a non-table command for the node.
            /// If set on table-notes negative numbers are interpreted like 0.
            /// Zero means that the command is a non-table command for the node, so you do not want to set a column different than the first on for a non-table node.
            /// 1 is the first line of a table etc.
            /// Only sender type Unknown uses zero based rows, in all other cases, this method will be used for actions that expect the provided row to be 1 based.
            /// Zero-based senders: Supervision settings tree (one based commands would jump to an unexpected row)
            /// </summary>
            public int Row { get; }
            /// <summary>
            /// Character offset where the selection starts in the chosen field.
            /// </summary>
            public int SelectionStartPosition { get; }
            /// <summary>
            /// -1 to select to end of string. Setting value to -2 prevents setting of Cursor to values at position selectionStartPosition in non-singleLine edit fields, other values are interpreted like -1.
            /// </summary>
            public int SelectionLength { get; }
            /// <summary>
            /// No check is made here; the receiver reads Row and SelectionLength by the sign rules
            /// described above.
            /// </summary>
            public FieldSelectionInfo(string field, int row, int selectionStartPosition, int selectionLength) {
                Field = field;
                Row = row;
                SelectionStartPosition = selectionStartPosition;
                SelectionLength = selectionLength;
            }
        }

        /// <summary>
        /// The command passes the node by name, so renaming a member breaks callers; the int values
        /// also shift if members are inserted or reordered.
        /// </summary>
        public enum SupervisionSettingsNode : int {
            General,
            GeneralCategories,
            GeneralSubCategories1,
            GeneralSubCategories2,
            GeneralSupervisionTypes,
            AlarmTexts,
            AlarmTextsGraphSupervisions,
            AlarmTextsBasicSupervisions,
            AlarmTextsBasicSupervisionsTags,
            AlarmTextsBasicSupervisionsBlocks,
            AlarmTextsOprandSupervisionsWithErrorText,
            AlarmTextsOprandSupervisionsWithErrorTextTags,
            AlarmTextsOprandSupervisionsWithErrorTextBlocks,
            AlarmTextsOprandSupervisionsWithSimpleMessage,
            AlarmTextsOprandSupervisionsWithSimpleMessageTags,
            AlarmTextsOprandSupervisionsWithSimpleMessageBlocks,
            CentralTimestamp
        }
    }
}
