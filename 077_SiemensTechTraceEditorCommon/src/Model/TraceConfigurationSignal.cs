/*
 * Holds one signal of a trace configuration and announces edits to it through its PropertyChanged
 * event. The id is fixed when the signal is built, and TraceConfiguration.CreateSignal picks it.
 * Name, comment and colour are set one by one, and each set raises its own change event. Address,
 * type, type code, bit offset, display preset and icon can only be set together, through
 * SetAddressInformation. BitSize is worked out from the type code on each read.
 */
using System.ComponentModel;
using System.Drawing;
using Siemens.TechTrace.Editor.Common.DisplayFormatter;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Editor.Model
{
    /// <summary>
    /// A signal of a <see cref="TraceConfiguration"/>: its name and comment, the address and type its tag has and how it
    /// is drawn; its size follows from its type.
    /// </summary>
    public class TraceConfigurationSignal : ITraceConfigurationSignal
    {
        /// <summary>
        /// Empty, not null, until a value is set.
        /// </summary>
        private string m_Name = string.Empty;
        private string m_Comment = string.Empty;
        private Color m_DisplayColor;

        /// <summary>
        /// The id never changes after this; the owning configuration passes one above its highest
        /// existing id.
        /// </summary>
        public TraceConfigurationSignal(int signalId)
        {
            SignalId = signalId;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public int SignalId { get; }

        public Color DisplayColor
        {
            get { return m_DisplayColor; }
            // Raises PropertyChanged on every set, even when the value is unchanged.
            set { m_DisplayColor = value; OnPropertyChanged(nameof(DisplayColor)); }
        }

        public string Name
        {
            get { return m_Name; }
            set { m_Name = value; OnPropertyChanged(nameof(Name)); }
        }

        public string Comment
        {
            get { return m_Comment; }
            set { m_Comment = value; OnPropertyChanged(nameof(Comment)); }
        }

        public string DataType { get; private set; } = string.Empty;

        public TraceConfigurationSignalTypeCode DataTypeCode { get; private set; }

        public string Address { get; private set; } = string.Empty;

        /// <summary>A Bool or Bit takes one bit, a Time or TOD 32 and their long forms 64; the numeric types the width the formatters give.</summary>
        public uint BitSize
        {
            get
            {
                // BitOffset plays no part here: the size follows from the type code alone, so it
                // changes only when SetAddressInformation sets a new code.
                switch (DataTypeCode)
                {
                    case TraceConfigurationSignalTypeCode.Bool:
                    case TraceConfigurationSignalTypeCode.Bit:
                        return 1;
                    case TraceConfigurationSignalTypeCode.Time:
                    case TraceConfigurationSignalTypeCode.Time_of_Day:
                        return 32;
                    case TraceConfigurationSignalTypeCode.LTime:
                    case TraceConfigurationSignalTypeCode.LTime_of_Day:
                        return 64;
                    default:
                        // Codes not listed above take the width GetTypeBitsCount gives, returned
                        // unchanged.
                        return DataTypeCode.GetTypeBitsCount();
                }
            }
        }

        public uint BitOffset { get; private set; }

        public TraceDisplayFormatPreset DisplayFormatPreset { get; private set; }

        public SignalIconType SignalIconType { get; private set; }

        /// <summary>
        /// Only an Address change is announced, and only after all six values are in place, so a
        /// listener should re-read the other properties when it hears it.
        /// </summary>
        public void SetAddressInformation(string address, string dataType, TraceConfigurationSignalTypeCode dataTypeCode, uint bitOffset, TraceDisplayFormatPreset displayFormatPreset, SignalIconType signalIconType)
        {
            Address = address;
            DataType = dataType;
            DataTypeCode = dataTypeCode;
            BitOffset = bitOffset;
            DisplayFormatPreset = displayFormatPreset;
            SignalIconType = signalIconType;
            OnPropertyChanged(nameof(Address));
        }

        private void OnPropertyChanged(string propertyName)
        {
            // The null-conditional call skips raising while no handler is attached.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
