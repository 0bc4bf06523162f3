/*
 * Converts a syslog server store to and from a binary blob. The layout is a little-endian unsigned
 * 16-bit count, then for each server a 32-bit Id followed by Address, Port and the AddressType
 * enum name, each as a length-prefixed UTF-8 string. Deserialize and Serialize must keep this
 * order in step, or stored blobs no longer read back.
 */
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DomainLogic;
using Siemens.Automation.ObjectFrame;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.SysLog.DataAccess
{
    class SysLogSerializer : ISysLogSerializer
    {
        ISysLogServerStore ISysLogSerializer.Deserialize(CoreBlob sysLogContainerStream)
        {
            ISysLogServerStore sysLogServerStore = new SysLogServerStore();
            // A missing or zero-length blob means no servers have been saved yet, so an empty
            // store is returned without reading.
            if (null == sysLogContainerStream 
                || 0 == sysLogContainerStream.Length)
            {
                return sysLogServerStore;
            }
            using (Stream stream = sysLogContainerStream.GetStream(BlobMode.Read, FileAccess.Read))
            {
                using (BinaryReader reader = new BinaryReader(stream, Encoding.UTF8))
                {
                    ushort syslogCount = reader.ReadUInt16();
                    for (int i = 0; i < syslogCount; i++)
                    {
                        ISysLogServer sysLogServer = new SysLogServer();
                        sysLogServer.Id = reader.ReadInt32();
                        sysLogServer.Address = reader.ReadString();
                        sysLogServer.Port = reader.ReadString();
                        // Enum.Parse throws on a name that is not a SysLogAddressType member, and
                        // a truncated stream makes the reads throw EndOfStreamException.
                        sysLogServer.AddressType = (SysLogAddressType)Enum.Parse(typeof(SysLogAddressType), reader.ReadString());
                        // Servers are added through AddSysLogServer, so any checks the store makes
                        // on add also apply while loading.
                        sysLogServerStore.AddSysLogServer(sysLogServer);
                    }
                }
            }
            return sysLogServerStore;
        }
        
        CoreBlob ISysLogSerializer.Serialize(ISysLogServerStore sysLogServerStore)
        {
            CoreBlob blob = new CoreBlob();
            IEnumerable<ISysLogServer> sysLogServers = sysLogServerStore.SysLogServers;
            using (Stream stream = blob.GetStream(BlobMode.Write, FileAccess.Write))
            {
                using (BinaryWriter writer = new BinaryWriter(stream, Encoding.UTF8))
                {
                    // Write number of syslog servers
                    writer.Write((ushort)sysLogServers.ToList().Count);
                    // SysLogServers is enumerated twice, once for the count and once here, so both
                    // passes must yield the same servers for the count to match the records.
                    foreach (var sysLogServer in sysLogServers)
                    {
                        writer.Write(sysLogServer.Id);
                        writer.Write(sysLogServer.Address);
                        writer.Write(sysLogServer.Port.ToString());
                        writer.Write(sysLogServer.AddressType.ToString());
                    }
                }
            }
            return blob;
        }
    }
}
