// Stands in for a device: the TO diagnostics job of an S7-1500 controller (the debug job that the trace's event
// logic creates with JobType.TODiagnostics). The controller holds the entries of its technology objects'
// diagnostics buffer; reading gives them as one buffer, in this plain layout (little-endian), which 076's
// TODiagnosticsResultBufferHandler reads:
//   ushort count of entries; each entry: byte kind (0 a motion control command, 1 an alarm), ulong time stamp (ns);
//   an alarm: name, alarm type, event text (texts), byte status (0 comes in, 1 goes), object, object type, structure;
//   a command: block name, main object, byte FBTypeEnum, byte parsing error, static, input and output parameters
//   (each: byte count; name, value, data type, byte flags 1 changed 2 default), object structure, motion structure,
//   call stack (byte count; name, long block id, int unit reference id, int uid, byte BlockType, structure), byte 0/1
//   instance data block (then name, long block id, int member id).
//   A text: ushort byte length, UTF-8 bytes. A structure: byte count of levels; each: name, description, byte kind
//   (0 instance, 1 folder, 2 object), each level the parent of the next.
// Its alarms and commands have an object structure of one level (the object) and no parameters, stack or instance.
extern alias LangGroup;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using LangGroup::Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Start.Devices
{
    public sealed class S71500TODiagnosticsJob : IDebugTODiagnosticsJob
    {
        readonly List<Action<BinaryWriter>> m_Entries = new List<Action<BinaryWriter>>();
        readonly Queue<IDebugProfilingResultBuffer> m_Buffers = new Queue<IDebugProfilingResultBuffer>();

        /// <summary>An alarm of a technology object.</summary>
        public void AddAlarm(ulong timestamp, string name, string alarmType, string text, bool comesIn, string technologyObject, string objectType)
        {
            m_Entries.Add(w =>
            {
                w.Write((byte)1);
                w.Write(timestamp);
                Text(w, name);
                Text(w, alarmType);
                Text(w, text);
                w.Write((byte)(comesIn ? 0 : 1));
                Text(w, technologyObject);
                Text(w, objectType);
                Structure(w, technologyObject);
            });
        }

        /// <summary>A motion control command called on a technology object, in one of its states (FBTypeEnum's number).</summary>
        public void AddCommand(ulong timestamp, string block, string technologyObject, byte state)
        {
            m_Entries.Add(w =>
            {
                w.Write((byte)0);
                w.Write(timestamp);
                Text(w, block);
                Text(w, technologyObject);
                w.Write(state);
                w.Write((byte)0);
                w.Write((byte)0);
                w.Write((byte)0);
                w.Write((byte)0);
                Structure(w, technologyObject);
                w.Write((byte)0);
                w.Write((byte)0);
                w.Write((byte)0);
            });
        }

        static void Text(BinaryWriter writer, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text ?? string.Empty);
            writer.Write((ushort)bytes.Length);
            writer.Write(bytes);
        }

        static void Structure(BinaryWriter writer, string technologyObject)
        {
            writer.Write((byte)1);
            Text(writer, technologyObject);
            Text(writer, string.Empty);
            writer.Write((byte)2);
        }

        public IDebugDevice Device => null;

        public string JobName { get; set; }

        public JobType JobType => JobType.TODiagnostics;

        public JobState JobState { get; private set; } = JobState.Created;

        public IDebugTrigger Trigger { get; set; }

        public event JobResultHandler JobResultAsync;

        public ulong Read() => 0;

        public void Install() => JobState = JobState.Active;

        public void Start() => JobState = JobState.Active;

        public void Stop() => JobState = JobState.Deactivated;

        public void Remove() => JobState = JobState.Deleted;

        public void Dispose()
        {
        }

        public void AssociateWith(IDebugJob traceJob)
        {
        }

        public bool Recreate(uint jobID) => false;

        /// <summary>Reads the diagnostics buffer: one buffer of all the entries, announced as one change.</summary>
        public bool StartReading(bool startAtCurrent, out ulong readJobId)
        {
            readJobId = 1;
            var stream = new MemoryStream();
            using (var writer = new BinaryWriter(stream, Encoding.UTF8, true))
            {
                writer.Write((ushort)m_Entries.Count);
                m_Entries.ForEach(e => e(writer));
            }
            m_Buffers.Enqueue(new ResultBuffer(stream.ToArray()));
            JobResultAsync?.Invoke(this, new JobResultArgs { Result = JobResult.Ok, Changes = 1, TimeStamp = DateTime.UtcNow });
            return true;
        }

        public bool StopReading() => true;

        public IDebugProfilingResultBuffer GetNextBuffer() => m_Buffers.Count == 0 ? null : m_Buffers.Dequeue();

        public bool AbortReading()
        {
            m_Buffers.Clear();
            return true;
        }

        sealed class ResultBuffer : IDebugProfilingResultBuffer, ITimeInfo
        {
            internal ResultBuffer(byte[] bytes)
            {
                Buffer = bytes;
            }

            public ReadOnlyMemory<byte> Buffer { get; }

            public ITimeInfo TimeInfo => this;

            public ulong StartTime => 0;

            public ulong PerformanceCounterFrequency => 1;

            public ulong StartPerformanceCount => 0;

            public ulong EndPerformanceCount => 0;
        }
    }
}
