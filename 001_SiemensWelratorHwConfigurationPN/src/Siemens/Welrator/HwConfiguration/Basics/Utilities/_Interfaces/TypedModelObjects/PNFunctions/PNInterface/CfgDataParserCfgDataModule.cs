namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface
{
    /// <summary>One module (slot) of a DP slave's configuration data: its input and output lengths and structure.</summary>
    public class CfgDataParserCfgDataModule
    {
        private byte[] m_UserSpecificData = new byte[0];

        public bool IsInput { get; private set; }

        public bool IsOutput { get; private set; }

        /// <summary>The input length as coded: words when <see cref="InWordStructure"/> is set, else bytes.</summary>
        public int InLengthRaw { get; private set; }

        public int OutLengthRaw { get; private set; }

        /// <summary>The input length in bytes.</summary>
        public int InLength => InWordStructure ? InLengthRaw * 2 : InLengthRaw;

        public int OutLength => OutWordStructure ? OutLengthRaw * 2 : OutLengthRaw;

        public bool InWordStructure { get; private set; }

        public bool OutWordStructure { get; private set; }

        /// <summary>Whether the inputs are consistent over their whole length.</summary>
        public bool InConsistency { get; private set; }

        public bool OutConsistency { get; private set; }

        public int UserSpecificDataLength => m_UserSpecificData.Length;

        /// <summary>A copy of the manufacturer-specific bytes of the module.</summary>
        public byte[] GetUserSpecificData()
        {
            return (byte[])m_UserSpecificData.Clone();
        }

        internal void SetInput(int length, bool word, bool consistent)
        {
            IsInput = true;
            InLengthRaw = length;
            InWordStructure = word;
            InConsistency = consistent;
        }

        internal void SetOutput(int length, bool word, bool consistent)
        {
            IsOutput = true;
            OutLengthRaw = length;
            OutWordStructure = word;
            OutConsistency = consistent;
        }

        internal void SetUserSpecificData(byte[] data)
        {
            m_UserSpecificData = data;
        }
    }
}
