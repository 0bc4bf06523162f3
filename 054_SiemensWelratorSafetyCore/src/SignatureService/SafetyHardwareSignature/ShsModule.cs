/*
 * Computes the signature of one safety module from its F_REC and F_SEND instances. Each template
 * entry yields a 32-bit value, built from constants or from instance members read through the
 * coded tree's value databases. The first value is turned into a compensated CRC start value, the
 * later ones extend a CRC by their configured byte widths, and the result is scrambled. The entry
 * values and the module signature stay on the object for inspection after Calculate.
 */
using Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature.DataSource;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Core.SignatureService.SafetyHardwareSignature
{
    internal class ShsModule : IShsModule
    {
        /// <summary>
        /// Both maps hold only the receive and send source types. A template source of any other
        /// non-constant type fails with KeyNotFoundException in ReadSourceValue.
        /// </summary>
        private readonly Dictionary<SourceType, ICompileInterfaceMember> m_InstanceMap;

        private readonly Dictionary<SourceType, IValueDatabase> m_ValueDatabaseMap;
        /// <summary>
        /// Appended to on every entry read and never cleared, so a second Calculate call appends a
        /// second set of values.
        /// </summary>
        private readonly IList<uint> m_EntryValues;

        public ShsModule(ICompileInterfaceMember receiveInstance, ICompileInterfaceMember sendInstance, ICodedTree codedTree, IEnumerable<ShsEntry> shsTemplateEntries)
        {
            ShsTemplateEntries = shsTemplateEntries;

            m_InstanceMap = new Dictionary<SourceType, ICompileInterfaceMember>
            {
                {SourceType.ReceiveInstanceMember, receiveInstance},
                {SourceType.SendInstanceMember, sendInstance}
            };

            // Both instance blocks must be IFInstanceDataBlock; otherwise the cast throws
            // InvalidCastException.
            m_ValueDatabaseMap = new Dictionary<SourceType, IValueDatabase>
            {
                {SourceType.ReceiveInstanceMember, codedTree. GetEvtalinbleFor<IBlockEvtalinble>( (IFInstanceDataBlock)receiveInstance.Block).ValueDatabase},
                {SourceType.SendInstanceMember, codedTree. GetEvtalinbleFor<IBlockEvtalinble>( (IFInstanceDataBlock)sendInstance.Block).ValueDatabase}
            };

            InstanceName = receiveInstance.Block.BlockName;

            m_EntryValues = new List<uint>();
        }

        public string InstanceName { get; }

        public IEnumerable<uint> EntryValues
        {
            get { return m_EntryValues; }
        }

        public uint CalculatedModuleShs { get; private set; }

        public uint CalculatedIntermediateShs { get; set; }

        public IEnumerable<ShsEntry> ShsTemplateEntries { get; }

        /// <summary>
        /// With no template entries the CRC stays 0. CalcV13 of 0 is still 0 after all 32 shifts,
        /// so the result becomes 1.
        /// </summary>
        public uint Calculate()
        {
            uint crcResult = 0;

            bool isFirstShsEntry = true;

            foreach (ShsEntry shsEntry in ShsTemplateEntries)
            {
                // The first entry is not fed into the CRC itself; its value is converted into the
                // starting register for the entries that follow.
                if (isFirstShsEntry)
                {
                    crcResult = GetEntryValue(shsEntry);
                    isFirstShsEntry = false;
                    crcResult = CalculateCompensatedCrcStartValue(crcResult);
                }
                else
                {
                    crcResult = CalculateCrcItem(GetEntryValue(shsEntry), crcResult, shsEntry.DataWidthInShs);
                }
            }

            crcResult = Scramble.CalcV13(crcResult);

            // Zero is reserved, so a module signature is never 0.
            if (crcResult == 0)
            {
                crcResult = 1;
            }

            CalculatedModuleShs = crcResult;

            return crcResult;
        }

        /// <summary>
        /// XORs the desired value with a fixed constant, then runs 32 single-bit steps. Each step
        /// shifts the register right by one; when its low bit was set, the register is first XORed
        /// with the polynomial constant and its top bit is set after the shift.
        /// </summary>
        private uint CalculateCompensatedCrcStartValue(uint desiredStartValue)
        {
            const int crcResultLength = 4;
            uint polynomial = 0;
            uint crcResult = 0x015696C0 ^ desiredStartValue;

            for (int shift = crcResultLength * 8; shift > 0; shift--)
            {
                polynomial = 0;
                if ((crcResult & 0x1) == 0x1)
                {
                    crcResult ^= 0xF4ACFB13;
                    polynomial = 0x80000000;
                }

                crcResult = (crcResult / 2) & 0x7FFFFFFF;
                crcResult |= polynomial;
            }

            return crcResult;
        }

        /// <summary>
        /// An entry with no sources yields 0, and one source yields its value unchanged. Further
        /// sources are folded in pairwise with Inflate.Calc, from left to right.
        /// </summary>
        private uint GetEntryValue(ShsEntry shsEntry)
        {
            uint entryValue = 0;
            bool isFirstShsEntrySource = true;

            foreach (ShsEntrySource entrySource in shsEntry.Sources)
            {
                if (isFirstShsEntrySource)
                {
                    entryValue = ReadSourceValue(entrySource);
                    isFirstShsEntrySource = false;
                }
                else
                {
                    entryValue = Inflate.Calc(entryValue, ReadSourceValue(entrySource));
                }
            }

            m_EntryValues.Add(entryValue);

            return entryValue;
        }

        private uint ReadSourceValue(ShsEntrySource entrySource)
        {
            uint value;

            if (SourceType.ConstantInteger32Value == entrySource.Type)
            {
                // The constant is parsed as a signed 32-bit integer and then reinterpreted, so
                // "-1" becomes 0xFFFFFFFF. Text outside the Int32 range throws from
                // Convert.ToInt32.
                value = (uint) System.Convert.ToInt32(entrySource.Value);
            }
            else
            {
                value = ReadValueFromInstance(entrySource, m_InstanceMap[entrySource.Type],
                    m_ValueDatabaseMap[entrySource.Type]);
            }

            return value;
        }

        private uint ReadValueFromInstance(ShsEntrySource entrySource, ICompileInterfaceMember instance,
            IValueDatabase database)
        {
            ICompileInterfaceMember member = instance.GetChildByNameOrDefault(entrySource.Value);
            long signalValue;
            ValueDatabaseType type;

            // A missing member and a value the database cannot supply end in the same exception,
            // which names the member.
            if (member == null
                || !database.GetTypeInstance<long>().TryGetValue(member, out signalValue, out type))
            {
                throw new FunctionalSignature.FunctionalSignatureException("Cannot read member: " + entrySource.Value);
            }

            if (entrySource.Inverted)
            {
                signalValue = InvertValue(signalValue, member.TypeData.OperandType);
            }

            return (uint)signalValue;
        }

        /// <summary>
        /// Only Bool members can be inverted: 0 becomes 1 and any other value becomes 0, while
        /// other operand types throw NotImplementedException.
        /// </summary>
        private long InvertValue(long value, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass operandType)
        {
            if (operandType != Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.Bool)
            {
                throw new System.NotImplementedException();
            }

            return value == 0 ? 1 : 0;
        }

        /// <summary>
        /// Serializes the value big-endian and keeps only its last shsEntryLength bytes. For
        /// example, 0x12345678 with length 2 yields bytes 0x56 0x78, which extend the CRC from
        /// currentShs. A length above 4 makes the source index negative, and Array.Copy throws.
        /// </summary>
        private uint CalculateCrcItem(uint value, uint currentShs, int shsEntryLength)
        {
            var tempBytes = System.BitConverter.GetBytes(value);
            if (System.BitConverter.IsLittleEndian)
            {
                System.Array.Reverse(tempBytes);
            }

            var tempResult = new byte[shsEntryLength];
            System.Array.Copy(tempBytes, tempBytes.Length - shsEntryLength, tempResult, 0, shsEntryLength);
            return Crc32.Calc(tempResult, currentShs);
        }
    }
}
