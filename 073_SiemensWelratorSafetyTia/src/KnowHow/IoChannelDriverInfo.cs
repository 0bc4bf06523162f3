/*
 * A serializable record of where one I/O channel sits: its owning module and driver block, its
 * range and data type, its byte.bit start and end addresses and the module's input and output byte
 * spans. ToString turns these into one diagnostic line whose segments are separated by " || ".
 */
using System;
using System.Text;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow.Objects;

namespace Siemens.Welrator.Safety.Tia.KnowHow
{
    [Serializable]
    public class IoChannelDriverInfo : IIoChannelDriverInfo
    {
        #region IIoChannelDriverInfo implementation

        public int LogicalAddressOfModule { get; set; }

        public int NumberOfCorrespondingCoverDriverInstanceBlock { get; set; }

        public OperandRange RangeOfDriver { get; set; }

        public ProfisafeDataType DataTypeOfChannel { get; set; }

        public uint CountOfSubchannels { get; set; }

        public int ChannelStartAddressByte { get; set; }

        public int ChannelStartAddressBit { get; set; }

        public int ChannelEndAddressByte { get; set; }

        public int ChannelEndAddressBit { get; set; }

        public int StartAddressOfModuleInRangeByte { get; set; }

        public int EndAddressOfModuleInRangeByte { get; set; }

        public int StartAddressOfModuleOutRangeByte { get; set; }

        public int EndAddressOfModuleOutRangeByte { get; set; }

        public int QualifierBitStartAddress { get; set; }

        public int QualifierCount { get; set; }

        public char[] IsActiveChannelMask { get; set; }

        public uint ChannelNumber { get; set; }

        /// <summary>
        /// Only part of the record is printed; the qualifier fields, IsActiveChannelMask and
        /// ChannelNumber do not appear in the text.
        /// </summary>
        public override string ToString()
        {
            var infoString = new StringBuilder();

            infoString.Append($"ModuleDriverBlockNr: \t\t{NumberOfCorrespondingCoverDriverInstanceBlock}");
            infoString.Append(" || ");
            infoString.Append($"LogicalAddress: \t\t{LogicalAddressOfModule}");
            infoString.Append(" || ");

            // Any range other than Input takes the else branch and is printed with the Q prefix.
            if (RangeOfDriver == OperandRange.Input)
            {
                // Start byte 10 bit 2 prints as "ChannelStartAddress: I", two tabs, then "10.2".
                infoString.Append($"ChannelStartAddress: I\t\t{ChannelStartAddressByte}.{ChannelStartAddressBit}");
                infoString.Append(" || ");
                infoString.Append($"ChannelEndAddress: I\t\t{ChannelEndAddressByte}.{ChannelEndAddressBit}");
            }
            else
            {
                infoString.Append($"ChannelStartAddress: Q\t\t{ChannelStartAddressByte}.{ChannelStartAddressBit}");
                infoString.Append(" || ");
                infoString.Append($"ChannelEndAddress: Q\t\t{ChannelEndAddressByte}.{ChannelEndAddressBit}");
            }

            infoString.Append(" || ");
            // The module range lines use fixed bit numbers, .0 for start bytes and .7 for end
            // bytes, so input bytes 4 to 5 print as I 4.0 and I 5.7.
            infoString.Append($"ChannelStartAddressInputRange: I\t\t{StartAddressOfModuleInRangeByte}.{0}");

            infoString.Append(" || ");
            infoString.Append($"ChannelEndAddressInputRange: I\t\t{EndAddressOfModuleInRangeByte}.{7}");

            infoString.Append(" || ");
            infoString.Append($"ChannelStartAddressOutputRange: Q\t\t{StartAddressOfModuleOutRangeByte}.{0}");

            infoString.Append(" || ");
            infoString.Append($"ChannelEndAddressOutputRange: Q\t\t{EndAddressOfModuleOutRangeByte}.{7}");

            infoString.Append(" || ");

            infoString.Append($"SubChannelCount: \t\t{CountOfSubchannels}");

            return infoString.ToString();
        }

        #endregion
    }
}
