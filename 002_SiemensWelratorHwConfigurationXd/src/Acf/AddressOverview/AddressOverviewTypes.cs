using Siemens.Welrator.HwConfiguration.BusinessLogic.Spl;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AddressOverview
{
    /// <summary>
    /// Address range of a module
    /// </summary>
    internal struct AddressRange
    {
        /// <summary>
        /// Start address text
        /// </summary>
        internal string StartAddress;

        /// <summary>
        /// End address text
        /// </summary>
        internal string EndAddress;

        /// <summary>
        /// Start byte
        /// </summary>
        internal int StartByte;

        /// <summary>
        /// End byte
        /// </summary>
        internal int EndByte;
    }

    /// <summary>
    /// Address data of a device node
    /// </summary>
    internal struct DeviceNodeAddress
    {
        /// <summary>
        /// Device name
        /// </summary>
        public string DeviceName;

        /// <summary>
        /// IO system address
        /// </summary>
        public string IoSystemAddress;

        /// <summary>
        /// Master system address
        /// </summary>
        public string MasterSystemAddress;

        /// <summary>
        /// Node address
        /// </summary>
        public NodeAddress NodeAddr;

        /// <summary>
        /// System name
        /// </summary>
        public string SystemName;

        /// <summary>
        /// Profinet or Profibus type
        /// </summary>
        public TypePnDp IsPnDpType;
    }

    /// <summary>
    /// Node address on a bus system
    /// </summary>
    internal struct NodeAddress
    {
        /// <summary>
        /// Bus system
        /// </summary>
        internal string BusSystem;

        /// <summary>
        /// Node address
        /// </summary>
        internal string NodeAddr;
    }

    /// <summary>
    /// Process image partition and organization block
    /// </summary>
    internal struct PipObItem
    {
        /// <summary>
        /// Process image partition
        /// </summary>
        internal ushort Pip;

        /// <summary>
        /// Organization block
        /// </summary>
        internal IOBInfo Ob;
    }

    /// <summary>
    /// Address kinds selected for the overview
    /// </summary>
    [System.Flags]
    public enum Selection
    {
        /// <summary>
        /// Nothing selected
        /// </summary>
        None = 0,

        /// <summary>
        /// Inputs
        /// </summary>
        Inputs = 1,

        /// <summary>
        /// Outputs
        /// </summary>
        Outputs = 2,

        /// <summary>
        /// Address gaps
        /// </summary>
        AddressGaps = 4,
        /// <summary>
        /// The combinations the overview's filter gives (the names its callers use): inputs only, outputs only,
        /// address gaps only, and each pair and all three.
        /// </summary>
        InputOnly = Inputs,
        OutputOnly = Outputs,
        AddressOnly = AddressGaps,
        InputAndOutput = Inputs | Outputs,
        InputOnlyAndGaps = Inputs | AddressGaps,
        OutputOnlyAndGaps = Outputs | AddressGaps,
        All = Inputs | Outputs | AddressGaps
    }

    /// <summary>
    /// Bus type of a device
    /// </summary>
    public enum TypePnDp
    {
        /// <summary>
        /// No bus type
        /// </summary>
        none = 0,

        /// <summary>
        /// Profinet
        /// </summary>
        Profinet = 1,

        /// <summary>
        /// Profibus
        /// </summary>
        Profibus = 2
    }
}
