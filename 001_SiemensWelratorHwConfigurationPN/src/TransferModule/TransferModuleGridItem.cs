/*
 * Presents one transfer-module relation as a row of the transfer module grid. The getters show the
 * relation's bit positions as "byte.bit" text and its IO type as a one-letter code. The setters
 * parse what was typed and send the change through TransferModuleHelperFunctions.ExecuteCommand,
 * passing a private callback that writes the new value into the wrapped relation. When the wrapped
 * relation is null or a dummy, the getters return empty or placeholder text.
 * GetValueByGridColumnId and IsCellEditable answer the cell editor's questions by column name.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule
{
    /// <summary>
    /// Client side server-relation-wrapper for the transfer module grid.
    /// </summary>
    internal class TransferModuleGridItem
    {
        #region Constants and Static Readonly Fields

        /// <summary>
        /// Each column heading is read from resources once, when the class is first initialized,
        /// and is then served by the static properties below.
        /// </summary>
        private static readonly string s_Heading_TransferModule_TargetOffset =
            Utility.GetResourceString("Heading_TransferModule_TargetOffset");

        private static readonly string s_Heading_TransferModule_RemoteModule =
            Utility.GetResourceString("Heading_TransferModule_RemoteModule");

        private static readonly string s_Heading_TransferModule_SourceOffset =
            Utility.GetResourceString("Heading_TransferModule_SourceOffset");

        private static readonly string s_Heading_TransferModule_IOType =
            Utility.GetResourceString("Heading_TransferModule_IOType");

        private static readonly string s_Heading_TransferModule_SourceEnd =
            Utility.GetResourceString("Heading_TransferModule_SourceEnd");

        /// <summary>
        /// Maps each IoType to the text shown in the IO type column. The getter looks up the text
        /// by key, while the IOType setter and GetIOType search the values to get back the key. So
        /// typing "-" selects IoType.Unknown.
        /// </summary>
        private static readonly Dictionary<IoType, string> m_IOTypeStrings = new Dictionary<IoType, string>
                                                                               {
                                                                                   { IoType.Unknown, "-" },
                                                                                   { IoType.Input, "I" },
                                                                                   { IoType.Output, "O" }
                                                                               };

        #endregion Constants and Static Readonly Fields

        #region Fields

        private TransferModuleRelationWrapper m_TransferModuleRelation;

        #endregion Fields


        #region Properties

        /// <summary>
        /// TargetOffset property.
        /// </summary>
        public static String Heading_TransferModule_TargetOffset
        {
            get
            {
                return s_Heading_TransferModule_TargetOffset;
            }
        }

        /// <summary>
        /// RemoteModule property.
        /// </summary>
        public static String Heading_TransferModule_RemoteModule
        {
            get
            {
                return s_Heading_TransferModule_RemoteModule;
            }
        }

        /// <summary>
        /// SourceOffset property.
        /// </summary>
        public static String Heading_TransferModule_SourceOffset
        {
            get
            {
                return s_Heading_TransferModule_SourceOffset;
            }
        }

        /// <summary>
        /// IOType property.
        /// </summary>
        public static String Heading_TransferModule_IOType
        {
            get
            {
                return s_Heading_TransferModule_IOType;
            }
        }

        /// <summary>
        /// SourceEnd property.
        /// </summary>
        public static String Heading_TransferModule_SourceEnd
        {
            get
            {
                return s_Heading_TransferModule_SourceEnd;
            }
        }

        /// <summary>
        /// IoTypeStrings property.
        /// </summary>
        public static Dictionary<IoType, string> IoTypeStrings
        {
            get
            {
                return m_IOTypeStrings;
            }
        }

        /// <summary>
        /// TargetOffset property.
        /// </summary>
        public string TargetOffset
        {
            get
            {
                // A null or dummy relation shows the resource text
                // Heading_TransferModule_AddNewRelation in this column instead of an offset. Other
                // columns show empty text in that case.
                return m_TransferModuleRelation != null && !m_TransferModuleRelation.IsDummy
                           ? StringifyBitOffset(m_TransferModuleRelation.TargetOffset)
                           : Utility.GetResourceString("Heading_TransferModule_AddNewRelation");
            }

            set
            {
                // "INVALID" is the marker for rejected input; the remaining text must be a plain
                // number up to 65535, anything else is ignored.
                ushort targetOffset;
                if (m_TransferModuleRelation != null && !m_TransferModuleRelation.IsDummy && !value.Equals("INVALID") &&
                    ushort.TryParse(value, out targetOffset))
                {
                    // The parsed number is passed together with SetTargetOffset, which is the
                    // callback that writes it into the relation. The
                    // "Undo_TransferModule_ChangeParam" resource id travels with the command as
                    // its description.
                    TransferModuleHelperFunctions.ExecuteCommand(TransferModule,
                                                                 "Hwcn.TransferModuleChangeProperty",
                                                                 targetOffset,
                                                                 SetTargetOffset,
                                                                 "Undo_TransferModule_ChangeParam");
                }
            }
        }

        /// <summary>
        /// Sets the target offset.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="argValue"></param>
        /// <returns></returns>
        private object SetTargetOffset(ICommand command, object argValue)
        {
            // argValue is the ushort boxed by the TargetOffset setter, and Convert.ToUInt16 turns
            // it back into a number.
            m_TransferModuleRelation.TargetOffset = Convert.ToUInt16(argValue);
            return null;
        }

        /// <summary>
        /// RelatedModule property.
        /// </summary>
        public object RelatedModule
        {
            get
            {
                // For a real relation this returns the relation wrapper object itself, not a
                // separate module object.
                return m_TransferModuleRelation != null && !m_TransferModuleRelation.IsDummy
                           ? m_TransferModuleRelation
                           : null;
            }

            set
            {
                // Unlike the other setters, this one checks only for a null value, so it sends a
                // command whether or not the relation is a dummy.
                if (value != null)
                {
                    TransferModuleHelperFunctions.ExecuteCommand(TransferModule, "Hwcn.TransferModuleChangeProperty",
                                                                 value, SetRelatedModule,
                                                                 "Undo_TransferModule_ChangeParam");
                }
            }
        }

        /// <summary>
        /// Sets the remote module.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="argValue"></param>
        /// <returns></returns>
        private object SetRelatedModule(ICommand command, object argValue)
        {
            // The "as" cast gives null for any argument that is not an ICoreObject, and the
            // relation's module is then set to null.
            m_TransferModuleRelation.RelatedModule = argValue as ICoreObject;
            return null;
        }

        /// <summary>
        /// IOType property.
        /// </summary>
        public string IOType
        {
            get
            {
                string result;
                // The text is empty when the relation is null or a dummy, or when its IoType has
                // no entry in IoTypeStrings.
                if (m_TransferModuleRelation != null && !m_TransferModuleRelation.IsDummy &&
                    IoTypeStrings.TryGetValue(m_TransferModuleRelation.IOType, out result))
                {
                    return result;
                }
                return string.Empty;
            }

            set
            {
                // The typed text is compared with each letter using case-sensitive Equals, so "i"
                // matches nothing and no command is sent. The letters in the table are distinct,
                // so at most one pair matches.
                if (!string.IsNullOrEmpty(value) && m_TransferModuleRelation != null &&
                    !m_TransferModuleRelation.IsDummy)
                {
                    foreach (KeyValuePair<IoType, string> pair in IoTypeStrings)
                    {
                        if (pair.Value.Equals(value))
                        {
                            TransferModuleHelperFunctions.ExecuteCommand(TransferModule,
                                                                         "Hwcn.TransferModuleChangeProperty",
                                                                         pair.Key,
                                                                         SetIoType,
                                                                         "Undo_TransferModule_ChangeParam");
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the type of the io.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="argValue"></param>
        /// <returns></returns>
        private object SetIoType(ICommand command, object argValue)
        {
            // argValue holds a boxed IoType. Convert.ToInt32 reads the enum's underlying integer,
            // and the cast turns it back into the enum.
            m_TransferModuleRelation.IOType = (IoType)(Convert.ToInt32(argValue));
            return null;
        }

        /// <summary>
        /// SourceOffset property.
        /// </summary>
        public string SourceOffset
        {
            get
            {
                return m_TransferModuleRelation != null && !m_TransferModuleRelation.IsDummy
                           ? StringifyBitOffset(m_TransferModuleRelation.SourceOffset)
                           : string.Empty;
            }

            set
            {
                ushort offset;
                // Accepts only a whole number of bits. The change goes through the command with
                // SetSourceOffset as the callback.
                if (!m_TransferModuleRelation.IsDummy && !value.Equals("INVALID") && ushort.TryParse(value, out offset))
                {
                    TransferModuleHelperFunctions.ExecuteCommand(TransferModule,
                                                                 "Hwcn.TransferModuleChangeProperty",
                                                                 offset,
                                                                 SetSourceOffset,
                                                                 "Undo_TransferModule_ChangeParam");
                }
            }
        }

        /// <summary>
        /// Sets the source offset.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="argValue"></param>
        /// <returns></returns>
        private object SetSourceOffset(ICommand command, object argValue)
        {
            // Length changes by the old start minus the new start, so the last bit (SourceOffset +
            // Length - 1) stays where it was. Example: a start of 20 with length 4 ends at bit 23.
            // Moving the start to 16 adds 4, giving length 8, which still ends at 23. The Length
            // update must come first, because it reads the old SourceOffset before that value is
            // overwritten.
            ushort newOffset = Convert.ToUInt16(argValue);
            m_TransferModuleRelation.Length += (ushort)(m_TransferModuleRelation.SourceOffset - newOffset);

            m_TransferModuleRelation.SourceOffset = newOffset;
            return null;
        }

        /// <summary>
        /// SourceEnd property.
        /// </summary>
        public string Length
        {
            get
            {
                // Despite its name, this shows the last bit of the source range rather than the
                // length. Offset 16 with length 8 gives bit 23, shown as "2.7". Offset 0 with
                // length 0 gives -1, which the ushort cast turns into 65535, shown as "8191.7".
                return m_TransferModuleRelation != null && !m_TransferModuleRelation.IsDummy
                           ? StringifyBitOffset(
                                   (ushort)(m_TransferModuleRelation.SourceOffset +
                                            m_TransferModuleRelation.Length - 1))
                           : string.Empty;
            }

            set
            {
                ushort length;
                // The typed number is stored as a count of bits in Length, whereas the getter
                // shows an end position. The text read back is therefore a different quantity from
                // the text written.
                if (m_TransferModuleRelation != null && !m_TransferModuleRelation.IsDummy &&
                    !value.Equals("INVALID") && ushort.TryParse(value, out length))
                {
                    TransferModuleHelperFunctions.ExecuteCommand(TransferModule,
                                                                 "Hwcn.TransferModuleChangeProperty",
                                                                 length,
                                                                 SetLength,
                                                                 "Undo_TransferModule_ChangeParam");
                }
            }
        }

        /// <summary>
        /// Sets the length.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="argValue"></param>
        /// <returns></returns>
        private object SetLength(ICommand command, object argValue)
        {
            ushort length = Convert.ToUInt16(argValue);
            m_TransferModuleRelation.Length = length;
            return null;
        }

        /// <summary>
        /// IsDummy property.
        /// </summary>
        public bool IsDummy
        {
            get
            {
                // A row with no relation at all counts as a dummy. The setter has nothing to
                // change in that case and ignores the value.
                return m_TransferModuleRelation == null || m_TransferModuleRelation.IsDummy;
            }

            set
            {
                if (m_TransferModuleRelation != null)
                {
                    m_TransferModuleRelation.IsDummy = value;
                }
            }
        }

        /// <summary>
        /// TransferModule property.
        /// </summary>
        public IConfigBase TransferModule
        {
            get
            {
                // This yields null when there is no relation. The setters pass this value to
                // ExecuteCommand as the object to run the command on.
                return m_TransferModuleRelation != null ? m_TransferModuleRelation.TransferModule : null;
            }
        }

        /// <summary>
        /// TransferModuleRelation property.
        /// </summary>
        internal TransferModuleRelationWrapper TransferModuleRelation
        {
            get
            {
                return m_TransferModuleRelation;
            }
            set
            {
                m_TransferModuleRelation = value;
            }
        }

        #endregion Properties

        #region Constructors, Destructors, and Finalizers

        public TransferModuleGridItem(TransferModuleRelationWrapper transferModuleRelation)
        {
            m_TransferModuleRelation = transferModuleRelation;
        }

        #endregion Constructors, Destructors, and Finalizers

        #region Methods

        /// <summary>
        /// Reads the column's current display text through the matching getter and turns it back
        /// into a number for the cell editor. Column names that match no case return -1.
        /// </summary>
        public int GetValueByGridColumnId(string columnId)
        {
            switch (columnId)
            {
                case "TargetOffset":
                    return GetTargetOffset(TargetOffset);
                case "RelatedModule":
                    return GetRemoteModule(RelatedModule as string);
                case "IOType":
                    return GetIOType(IOType);
                case "SourceOffset":
                    return GetSourceOffset(SourceOffset);
                case "Length":
                    return GetLength(Length);
            }
            return -1;
        }

        public Editable IsCellEditable(string columnId)
        {
            // Only a dummy relation restricts its columns: TargetOffset and RelatedModule stay
            // editable and every other column is hidden. A real relation, or no relation at all,
            // makes every column editable.
            return m_TransferModuleRelation != null && m_TransferModuleRelation.IsDummy
                       ? columnId != "TargetOffset" && columnId != "RelatedModule" ? Editable.Hidden : Editable.Editable
                       : Editable.Editable;
        }

        public bool IsCellValid()
        {
            // Every cell is reported as valid, whatever its content.
            return true;
        }

        private string StringifyBitOffset(ushort bitOffset)
        {
            // Whole bytes before the dot and the bit within the byte after it. 21 gives "2.5", the
            // same form the cell editor produces.
            return (bitOffset / 8) + "." + (bitOffset % 8);
        }

        #region Input validation

        /// <summary>
        /// Input gets parsed from a dot separated string to an int.
        /// </summary>
        /// <returns>a unsigned short as int.</returns>
        private int GetTargetOffset(string targetOffsetString)
        {
            if (targetOffsetString == null)
            {
                // Null text yields 65535, the largest ushort value. Any other text goes to
                // ParseStringifiedOffsetToBits, and the value it writes to the out parameter is
                // returned.
                return 65535;
            }

            ushort targetOffset;
            TransferModuleViewData.ParseStringifiedOffsetToBits(targetOffsetString, out targetOffset);
            return targetOffset;
        }

        /// <summary>
        /// Parses the remote module string to an int.
        /// </summary>
        /// <returns>RemoteModuleIndex as int.</returns>
        private int GetRemoteModule(string remoteModuleString)
        {
            // RelatedModule is read through "as string", so a relation wrapper arrives here as
            // null and the result is 0.
            if (remoteModuleString == null)
            {
                return 0;
            }

            remoteModuleString = remoteModuleString.Trim(' ');
            // Int32.Parse throws a FormatException on text that is not an integer once the
            // surrounding spaces are trimmed.
            return Int32.Parse(remoteModuleString);
        }

        /// <summary>
        /// GetIOType gets parsed from a string to an int.
        /// </summary>
        /// <returns>IOType as int.</returns>
        private int GetIOType(string ioTypeString)
        {
            if (ioTypeString == null)
            {
                return 0;
            }

            ioTypeString = ioTypeString.Trim(' ');
            // The IOType text is "I", "O" or "-", so it is mapped back to its IoType value.
            foreach (KeyValuePair<IoType, string> pair in IoTypeStrings)
            {
                if (pair.Value.Equals(ioTypeString))
                {
                    return (int)pair.Key;
                }
            }
            // Text that matches no entry, such as the empty string from a dummy row, gives 0.
            return 0;
        }

        /// <summary>
        /// Input gets parsed from a dot separated string to an int.
        /// </summary>
        /// <returns>a unsigned short as int.</returns>
        private int GetSourceOffset(string sourceOffsetString)
        {
            if (sourceOffsetString == null)
            {
                return 65535;
            }

            ushort sourceOffset;
            // The text in the SourceOffset column is "byte.bit", so it goes through the same
            // offset parser as the target offset.
            TransferModuleViewData.ParseStringifiedOffsetToBits(sourceOffsetString, out sourceOffset);
            return sourceOffset;
        }

        /// <summary>
        /// Input gets parsed from a dot separated string to an int.
        /// </summary>
        /// <returns>a unsigned short as int.</returns>
        private int GetLength(string lengthString)
        {
            if (lengthString == null)
            {
                // The Length column shows the end bit as "byte.bit", so the parsed number is that
                // end position rather than the stored length.
                return 0;
            }
            ushort length;
            TransferModuleViewData.ParseStringifiedOffsetToBits(lengthString, out length);
            return length;
        }

        #endregion Input validation

        #endregion Methods
    }
}
