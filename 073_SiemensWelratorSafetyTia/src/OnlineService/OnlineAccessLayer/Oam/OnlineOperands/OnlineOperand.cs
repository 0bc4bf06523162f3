using System;
using System.Collections.Generic;
using Siemens.Automation.OnlineAccess.OnlineInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.Exceptions.OAM;

namespace Siemens.Welrator.Safety.Tia.OnlineService.OnlineAccessLayer.Oam.OnlineOperands
{
    /// <summary>
    /// Base of the operands read from a block of the F-CPU: a derived class lists the operands in
    /// OperandDefinitions; the values read stand in Results in the same order, and PurifyResults
    /// turns them into the operand's value.
    /// The widths are those of the F-blocks: In8 is a BOOL (read as a byte 0 or 1), In32 an INT or
    /// WORD (16 bits, read as an int 0..65535), In64 a DINT or DWORD (32 bits, read as a uint).
    /// The operands go to the device as S7 variable addresses (data block, bit offset, width) in one
    /// request over the connection's variable control.
    /// </summary>
    public abstract class OnlineOperand<T1, T2> : IOnlineOperand<T1, T2>
    {
        private const byte AreaDataBlock = 0x84;
        private const byte TransportBit = 0x01;
        private const byte TransportWord = 0x04;
        private const byte TransportDWord = 0x06;
        private const byte ItemSuccess = 0xFF;
        private const int ItemHeaderLength = 4;

        /// <summary>The device's error code where a read or write reached the device but failed.</summary>
        private const int ErrorReadFailed = 20480;

        protected OnlineOperand(ISPS7Connection sps7Connection)
        {
            Connection = sps7Connection;
        }

        protected ISPS7Connection Connection { get; }

        protected IList<OperandDefinition> OperandDefinitions { get; } = new List<OperandDefinition>();

        protected IList<object> Results { get; } = new List<object>();

        protected abstract T1 PurifyResults();

        /// <summary>
        /// Reads all operands from the device and gives the operand's value. Operands that the
        /// device does not deliver are left out of Results, so PurifyResults sees fewer values.
        /// </summary>
        public T1 Read()
        {
            ReadResults();
            return PurifyResults();
        }

        /// <summary>
        /// The read deferred until the value is first asked for; it is made once.
        /// </summary>
        public Lazy<T1> BeginRead()
        {
            return new Lazy<T1>(Read);
        }

        /// <summary>
        /// Writes the value to the first operand; the operands that can't be written answer false.
        /// </summary>
        public virtual bool Write(T2 value)
        {
            if (OperandDefinitions.Count == 0)
            {
                return false;
            }

            return WriteValue(OperandDefinitions[0], unchecked((uint)System.Convert.ToInt64(value, System.Globalization.CultureInfo.InvariantCulture)));
        }

        /// <summary>
        /// Adds the operands that depend on something read only when the operand is read.
        /// </summary>
        protected virtual void DefineOperands()
        {
        }

        /// <summary>
        /// Reads the operands of OperandDefinitions into Results.
        /// </summary>
        protected void ReadResults()
        {
            DefineOperands();
            Results.Clear();
            if (OperandDefinitions.Count == 0)
            {
                return;
            }

            IOamVariableControl variableControl = GetVariableControl();
            IOamVariableContainer container = variableControl.VariableContainer;
            var request = new List<byte>();
            int resultLength = 0;
            foreach (OperandDefinition definition in OperandDefinitions)
            {
                request.AddRange(CreateAddress(definition));
                resultLength += ItemHeaderLength + ((ByteLength(definition.Width) + 1) & ~1);
            }

            container.NumberOfVariables = (byte)OperandDefinitions.Count;
            container.RawRequestBuffer = request.ToArray();
            container.RawResultBuffer = new byte[resultLength];

            int result = variableControl.Read(ref container, false);
            if (result != 0)
            {
                throw new S7OamConnectionException(result);
            }

            byte[] buffer = container.RawResultBuffer ?? new byte[0];
            int position = 0;
            foreach (OperandDefinition definition in OperandDefinitions)
            {
                int length = ByteLength(definition.Width);
                if (position + ItemHeaderLength + length > buffer.Length)
                {
                    break;
                }

                if (buffer[position] == ItemSuccess)
                {
                    Results.Add(ToValue(definition.Width, buffer, position + ItemHeaderLength));
                }

                position += ItemHeaderLength + ((length + 1) & ~1);
            }
        }

        /// <summary>
        /// Writes one value to the operand; true where the device took it.
        /// </summary>
        protected bool WriteValue(OperandDefinition definition, uint value)
        {
            IOamVariableControl variableControl = GetVariableControl();
            IOamVariableContainer container = variableControl.VariableContainer;
            int length = ByteLength(definition.Width);
            var request = new List<byte>(CreateAddress(definition));
            request.Add(0x00);
            request.Add(definition.Width == OperandWidth.In8 ? (byte)0x03 : (byte)0x04);
            int lengthInBits = definition.Width == OperandWidth.In8 ? 1 : length * 8;
            request.Add((byte)(lengthInBits >> 8));
            request.Add((byte)lengthInBits);
            for (int i = length - 1; i >= 0; i--)
            {
                request.Add((byte)(value >> (8 * i)));
            }

            container.NumberOfVariables = 1;
            container.RawRequestBuffer = request.ToArray();
            container.RawResultBuffer = new byte[1];
            return variableControl.Write(ref container, false) == 0
                && (container.RawResultBuffer == null || container.RawResultBuffer.Length == 0 || container.RawResultBuffer[0] == ItemSuccess || container.RawResultBuffer[0] == 0);
        }

        private IOamVariableControl GetVariableControl()
        {
            if (Connection == null || Connection.State != OamConnectionState.Connected || Connection.ControlAndMonitor?.VariableController == null)
            {
                throw new S7OamConnectionException(ErrorReadFailed);
            }

            return Connection.ControlAndMonitor.VariableController;
        }

        /// <summary>
        /// The S7 address of the operand: data block number, area and bit offset.
        /// </summary>
        private static byte[] CreateAddress(OperandDefinition definition)
        {
            byte transportSize = definition.Width == OperandWidth.In8 ? TransportBit
                : definition.Width == OperandWidth.In64 ? TransportDWord : TransportWord;
            uint address = definition.Width == OperandWidth.In8 ? definition.BitOffset : definition.BitOffset & ~7u;
            return new byte[]
            {
                0x12, 0x0A, 0x10, transportSize,
                0x00, 0x01,
                (byte)(definition.BlockNumber >> 8), (byte)definition.BlockNumber,
                AreaDataBlock,
                (byte)(address >> 16), (byte)(address >> 8), (byte)address
            };
        }

        private static int ByteLength(OperandWidth width)
        {
            return width == OperandWidth.In8 ? 1 : width == OperandWidth.In64 ? 4 : 2;
        }

        private static object ToValue(OperandWidth width, byte[] buffer, int start)
        {
            if (width == OperandWidth.In8)
            {
                return buffer[start] != 0 ? (byte)1 : (byte)0;
            }

            if (width == OperandWidth.In64)
            {
                return (uint)(buffer[start] << 24 | buffer[start + 1] << 16 | buffer[start + 2] << 8 | buffer[start + 3]);
            }

            return buffer[start] << 8 | buffer[start + 1];
        }
    }
}
