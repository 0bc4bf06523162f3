using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.Tech.TODiagnostics.BusinessLogic
{
    /// <summary>
    /// Reads the buffer that the device's TO diagnostics job gives into its entries. The buffer holds, little-endian:
    /// a ushort count of entries, then each entry: a byte kind (0 a motion control command, 1 an alarm), a ulong
    /// time stamp, and its fields. A text is a ushort length and that many UTF-8 bytes; a structure is a byte count
    /// of levels and each level's name, description (texts) and kind (a byte, TODiagnosticsStructureType), each
    /// level the next one's parent. An alarm: name, alarm type, event text, a byte status (EventStatus), object,
    /// object type, its structure. A command: block name, main object, a byte FBTypeEnum, a byte parsing error (0/1),
    /// the static, input and output parameters (each a byte count, then name, value, data type and a byte of flags:
    /// 1 changed, 2 default value), its object and motion structures, the call stack (a byte count, then name, long
    /// block id, int unit reference id, int uid, a byte BlockType and a structure) and a byte 0/1 for an instance
    /// data block, then its name, long block id and int member id.
    /// </summary>
    public class TODiagnosticsResultBufferHandler : ITODiagnosticsResultBufferHandler
    {
        private readonly ICoreObject m_DeviceCoreObject;

        public TODiagnosticsResultBufferHandler(ICoreObject deviceCoreObject)
        {
            m_DeviceCoreObject = deviceCoreObject;
        }

        /// <summary>False, with no buffer, when the device gave no bytes or bytes that end inside an entry or hold an unknown kind.</summary>
        public bool CreateTODiagnosticsResultBuffer(IDebugProfilingResultBuffer debugResultBuffer, out ITODiagnosticsResultBuffer resultBuffer)
        {
            resultBuffer = null;
            if (debugResultBuffer == null || debugResultBuffer.Buffer.IsEmpty)
            {
                return false;
            }
            var entries = new List<ITODiagnosticsEntry>();
            try
            {
                using (var reader = new BinaryReader(new MemoryStream(debugResultBuffer.Buffer.ToArray()), Encoding.UTF8))
                {
                    int count = reader.ReadUInt16();
                    for (int i = 0; i < count; i++)
                    {
                        entries.Add(ReadEntry(reader));
                    }
                }
            }
            catch (Exception e) when (e is EndOfStreamException || e is InvalidDataException)
            {
                return false;
            }
            resultBuffer = new ResultBuffer { UIEntries = entries };
            return true;
        }

        private static ITODiagnosticsEntry ReadEntry(BinaryReader reader)
        {
            byte kind = reader.ReadByte();
            ulong timestamp = reader.ReadUInt64();
            switch (kind)
            {
                case 0:
                    return new FBEntry
                    {
                        Timestamp = timestamp,
                        EntryType = TODiagnosticsEntryType.EntryTypeFB,
                        BlockName = ReadText(reader),
                        MainTO = ReadText(reader),
                        FBType = (FBTypeEnum)reader.ReadByte(),
                        ParsingError = reader.ReadByte() != 0,
                        StaticParameter = ReadParameters(reader),
                        InputParameter = ReadParameters(reader),
                        OutputParameter = ReadParameters(reader),
                        TOStructure = ReadStructure(reader),
                        MotionStructure = ReadStructure(reader),
                        Stack = ReadStack(reader),
                        DBInstanceData = reader.ReadByte() == 0 ? null : new InstanceData { Name = ReadText(reader), BlockId = reader.ReadInt64(), MemberID = reader.ReadInt32() }
                    };
                case 1:
                    return new AlarmEntry
                    {
                        Timestamp = timestamp,
                        EntryType = TODiagnosticsEntryType.EntryTypeAlarm,
                        Name = ReadText(reader),
                        AlarmType = ReadText(reader),
                        EventText = ReadText(reader),
                        Status = (EventStatus)reader.ReadByte(),
                        TO = ReadText(reader),
                        TOType = ReadText(reader),
                        TOStructure = ReadStructure(reader)
                    };
                default:
                    throw new InvalidDataException($"unknown entry kind {kind}");
            }
        }

        private static string ReadText(BinaryReader reader)
        {
            int length = reader.ReadUInt16();
            byte[] bytes = reader.ReadBytes(length);
            if (bytes.Length != length)
            {
                throw new EndOfStreamException();
            }
            return Encoding.UTF8.GetString(bytes);
        }

        private static ICollection<ITODiagnosticsFBParameter> ReadParameters(BinaryReader reader)
        {
            var parameters = new List<ITODiagnosticsFBParameter>();
            for (int count = reader.ReadByte(); count > 0; count--)
            {
                var parameter = new Parameter { Name = ReadText(reader), Value = ReadText(reader), DataType = ReadText(reader) };
                byte flags = reader.ReadByte();
                parameter.Changed = (flags & 1) != 0;
                parameter.IsDefaultValue = (flags & 2) != 0;
                parameters.Add(parameter);
            }
            return parameters;
        }

        private static ITODiagnosticsDataStructure ReadStructure(BinaryReader reader)
        {
            int count = reader.ReadByte();
            Structure root = null;
            Structure last = null;
            for (int i = 0; i < count; i++)
            {
                var level = new Structure { Data = new Data { Name = ReadText(reader), Description = ReadText(reader), DataType = (TODiagnosticsStructureType)reader.ReadByte() } };
                if (last == null)
                {
                    root = level;
                }
                else
                {
                    last.Child = level;
                }
                last = level;
            }
            return root;
        }

        private static IList<IUIStackElement> ReadStack(BinaryReader reader)
        {
            var stack = new List<IUIStackElement>();
            for (int count = reader.ReadByte(); count > 0; count--)
            {
                stack.Add(new StackElement
                {
                    Name = ReadText(reader),
                    BlockId = reader.ReadInt64(),
                    UnitRefId = reader.ReadInt32(),
                    UId = reader.ReadInt32(),
                    BlockTypeElement = (BlockType)reader.ReadByte(),
                    ReferenceStructure = ReadStructure(reader)
                });
            }
            return stack;
        }

        private class ResultBuffer : ITODiagnosticsResultBuffer
        {
            public IList<ITODiagnosticsEntry> UIEntries { get; set; }
        }

        private class AlarmEntry : ITODiagnosticsAlarmEntry
        {
            public ulong Timestamp { get; set; }
            public TODiagnosticsEntryType EntryType { get; set; }
            public string Name { get; set; }
            public string AlarmType { get; set; }
            public string EventText { get; set; }
            public EventStatus Status { get; set; }
            public string TO { get; set; }
            public string TOType { get; set; }
            public ITODiagnosticsDataStructure TOStructure { get; set; }
        }

        private class FBEntry : ITODiagnosticsFBEntry
        {
            public ulong Timestamp { get; set; }
            public TODiagnosticsEntryType EntryType { get; set; }
            public string BlockName { get; set; }
            public string MainTO { get; set; }
            public FBTypeEnum FBType { get; set; }
            public bool ParsingError { get; set; }
            public ICollection<ITODiagnosticsFBParameter> StaticParameter { get; set; }
            public ICollection<ITODiagnosticsFBParameter> InputParameter { get; set; }
            public ICollection<ITODiagnosticsFBParameter> OutputParameter { get; set; }
            public ITODiagnosticsDataStructure TOStructure { get; set; }
            public ITODiagnosticsDataStructure MotionStructure { get; set; }
            public IList<IUIStackElement> Stack { get; set; }
            public IDBInstanceData DBInstanceData { get; set; }
        }

        private class Parameter : ITODiagnosticsFBParameter
        {
            public string Name { get; set; }
            public string Value { get; set; }
            public string DataType { get; set; }
            public bool Changed { get; set; }
            public bool IsDefaultValue { get; set; }
        }

        private class Data : ITODiagnosticsData
        {
            public string Name { get; set; }
            public string Description { get; set; }
            public TODiagnosticsStructureType DataType { get; set; }
        }

        private class Structure : ITODiagnosticsDataStructure
        {
            public ITODiagnosticsData Data { get; set; }
            public ITODiagnosticsDataStructure Child { get; set; }
        }

        private class StackElement : IUIStackElement
        {
            public string Name { get; set; }
            public long BlockId { get; set; }
            public int UnitRefId { get; set; }
            public int UId { get; set; }
            public BlockType BlockTypeElement { get; set; }
            public ITODiagnosticsDataStructure ReferenceStructure { get; set; }
        }

        private class InstanceData : IDBInstanceData
        {
            public string Name { get; set; }
            public long BlockId { get; set; }
            public int MemberID { get; set; }
        }
    }
}
