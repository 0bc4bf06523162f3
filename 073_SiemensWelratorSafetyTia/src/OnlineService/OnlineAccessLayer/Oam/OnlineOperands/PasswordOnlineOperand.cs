using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    /// <summary>
    /// Reads the password of the F-global DB: 30 values from PASSWORD_CLASSIC on. From V11 on they are
    /// DWORDs, before WORDs; each value gives its bytes high byte first.
    /// </summary>
    internal class PasswordOnlineOperand : OnlineOperand<byte[], int>
    {
        public PasswordOnlineOperand(int blockNumber, ISPS7Connection sps7Connection, Lazy<int> version) : base(sps7Connection)
        {
            m_BlockNumber = blockNumber;
            m_Version = version;
        }

        protected override byte[] PurifyResults()
        {
            var bytes = new List<byte>();
            foreach (object result in Results)
            {
                uint value = result is uint ? (uint)result : (uint)(int)result;
                int length = result is uint ? 4 : 2;
                for (int i = length - 1; i >= 0; i--)
                {
                    bytes.Add((byte)(value >> (8 * i)));
                }
            }

            return bytes.ToArray();
        }

        private const int VersionV11 = 0x0B00;

        private const int PasswordValues = 30;

        private readonly int m_BlockNumber;

        private readonly Lazy<int> m_Version;

        /// <summary>
        /// The layout depends on the version, which is read only now.
        /// </summary>
        protected override void DefineOperands()
        {
            if (OperandDefinitions.Count > 0)
            {
                return;
            }

            bool doubleWords = m_Version != null && m_Version.Value >= VersionV11;
            uint step = doubleWords ? 32u : 16u;
            for (uint i = 0; i < PasswordValues; i++)
            {
                OperandDefinitions.Add(new OperandDefinition(m_BlockNumber, (uint)OffsetGlobalDb.PasswordFPlus + i * step, doubleWords ? OperandWidth.In64 : OperandWidth.In32));
            }
        }
    }
}
