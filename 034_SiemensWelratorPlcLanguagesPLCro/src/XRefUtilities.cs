/*
 * Static helpers for cross-reference displays. One group maps an OperandWidth to its byte size,
 * bit size and grid column index, another reads the MaxLoadMemory property adapter, and another
 * tests whether a tag has a 64-bit elementary type. IOAddress packs an I/O type, byte number and
 * bit offset into one int and unpacks them again. All members are stateless and can be called in
 * any order.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices.MemberProvider;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Model.Symbols;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo;
using Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo.ImplUsingIdentManager;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    internal static class XRefUtilities
    {
        /// <summary>
        /// Gets the byte size of the given width.
        /// </summary>
        /// <param name="width">The LoadMemoryOperandWidth.</param>
        /// <returns>The bytesize of the given width. -1 if the width is unsupported</returns>
        internal static int GetByteSize(OperandWidth width)
        {
            switch (width)
            {
                case OperandWidth.Bit:
                    // Bit maps to 0 bytes, which GetIQMColumnIdx then uses as a modulo divisor.
                    return 0;
                case OperandWidth.Byte:
                    return 1;
                case OperandWidth.Word:
                    return 2;
                case OperandWidth.DWord:
                    return 4;
                case OperandWidth.LWord:
                    return 8;

            }
            return -1;
        }

        /// <summary>
        /// Gets the bit size of the given width.
        /// </summary>
        /// <param name="width">The OperandWidth.</param>
        /// <returns>The bitsize of the given width. -1 if the width is unsupported</returns>
        internal static int GetBitSize(OperandWidth width)
        {
            switch (width)
            {
                case OperandWidth.Bit:
                    return 1;
                case OperandWidth.Byte:
                    return 8;
                case OperandWidth.Word:
                    return 16;
                case OperandWidth.DWord:
                    return 32;
                case OperandWidth.LWord:
                    return 64;
            }
            return -1;
        }

        /// <summary>
        /// Gets the start column index of the given width.
        /// </summary>
        /// <param name="width">The LoadMemoryOperandWidth.</param>
        /// <returns>The startcolumn of the given width. -1 if the width is unsupported</returns>
        internal static int GetIQMStartColumnIdx(OperandWidth width)
        {
            // The start columns lay the widths side by side: Byte uses 8, Word uses 9 to 10, DWord
            // uses 11 to 14 and LWord uses 15 to 22, one column per byte inside the width.
            switch (width)
            {
                case OperandWidth.Bit:
                    return 0;
                case OperandWidth.Byte:
                    return 8;
                case OperandWidth.Word:
                    return 9;
                case OperandWidth.DWord:
                    return 11;
                case OperandWidth.LWord:
                    return 15;

            }
            return -1;
        }

        internal static int GetIQMColumnIdx(OperandWidth width, int targetByteNr)
        {
            // The byte number's remainder within the width picks the column. For example, DWord at
            // byte 6 gives 6 % 4 = 2 and column 11 + 2 = 13, and Word at byte 5 gives 9 + 1 = 10.
            // Bit divides by zero and throws DivideByZeroException. An unsupported width gives -1
            // + 0 = -1. A negative byte number gives a negative remainder.
            var offset = targetByteNr % GetByteSize(width);
            return GetIQMStartColumnIdx(width) + offset;
        }

        internal static IPropertyAdapter GetPropertyAdapterLoadMemoryComboBox(ICoreObject target)
        {
            ICoreObject performance1 = Siemens.Welrator.PlcLanguages.BlockLogic.ProgramInformation.GetProgramInformationObject(target);
            // If the service lookup returns null, the cast yields null and the indexer on the next
            // line throws NullReferenceException.
            IPropertyContainer propertyContainerForProgramInformation = (IPropertyContainer)performance1.GetCoreService(typeof(IPropertyContainer));
            IPropertyAdapter tmp1 = propertyContainerForProgramInformation["PlcLanguages.BlockLogic.ProgramInformation.MaxLoadMemory"];
            return tmp1;
        }

        internal static bool Is64BitDataType(string elementarytype)
        {
            // This is an exact, case-sensitive match against seven type names, so a different
            // spelling or casing returns false.
            switch (elementarytype)
            {
                case "LWord":
                case "LTime":
                case "LReal":
                case "ULInt":
                case "LDT":
                case "LTime_Of_Day":
                case "LInt":
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Returns true for any of the 64-bit elementary types, not only LWord. It returns false
        /// when the data type is missing or is not elementary.
        /// </summary>
        internal static bool IsLWordType(ICoreObject tag)
        {
            IStructureItem structItem = tag.GetService<IStructureItem>();
            if (structItem.DataType != null && structItem.DataType.IsElementary)
            {
                if (Is64BitDataType(structItem.DataType.CtsDataType.Name))
                {
                    return true;
                }
            }
            return false;
        }
    }

    internal static class IOAddress
    {
        #region ![subsection] class strucutre of I/O address propoerty (int type, bitwise):
        //                  --------------------------------------------
        //                                property structure
        //                  --------------------------------------------
        // The I/O address according to the following structure:
        // bit 0_2 indicates the offsetnumber   (0-7)  
        // bit 3_18 indicates the bytenumber    (0-65535) 
        // bit 24_26 indicates the I/O-type     (0-7)

        public static int Create(int ioType, int byteStartNr, int bitOffsetNr)
        {
            // Addition, not OR, joins the fields, so a byte number above 65535 or a bit offset
            // above 7 carries into the next field. For example, Create(1, 10, 3) = 16777216 + 80 +
            // 3 = 16777299.
            return (ioType << 24) + (byteStartNr << 3) + bitOffsetNr;
        }

        public static int GetIoType(int ioAddress)
        {
            // From 16777299, shifting right 24 and masking with 7 gives I/O type 1.
            return (ioAddress >> 24) & 7;
        }

        public static int GetByteNr(int ioAddress)
        {
            // From 16777299, shifting right 3 gives 2097162, and masking with 65535 leaves byte
            // number 10.
            return (ioAddress >> 3) & 65535;
        }

        public static int GetBitNr(int ioAddress)
        {
            return ioAddress & 7;
        }

        public static int GetAddressExcludedIoType(int ioAddress)
        {
            // The mask keeps bits 0 to 19, which cover the bit and byte fields, and drops the I/O
            // type stored from bit 24 up.
            return ioAddress & 0xfffff;
        }

        public static string BitAddressString(int ioAddress)
        {
            // For 16777299 this gives "10.3".
            return string.Format("{0}.{1}", GetByteNr(ioAddress), GetBitNr(ioAddress));
        }

        public static string ToString(int ioAddress)
        {
            // For 16777299 this gives "1 - 10.3", with the I/O type as a plain number.
            return string.Format("{0} - {1}.{2}", GetIoType(ioAddress), GetByteNr(ioAddress), GetBitNr(ioAddress));
        }
        #endregion
    }
}
