/*
 * Collects selected DataRecordsConf records of an interface adapter object in a fixed order and
 * turns them into one byte array. Interpret rebuilds the list on each GetBytes call, and any
 * record missing from the object is simply left out. These bytes take part only in the
 * discriminator, since GetConfigIdBytes returns an empty array.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.BusinessLogic.AdapterFramework;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.PnCirARUUID
{
    public class InterfaceDataRecordsConfInterpreter : IAsomInterpreter
    {
        private readonly IAdapterObject m_AoInterface;
        private Dictionary<uint, byte[]> m_DataRecordsConf;
        private List<byte[]> m_AsomBlockList;

        public InterfaceDataRecordsConfInterpreter(IAdapterObject aoInterface)
        {
            m_AoInterface = aoInterface ?? throw new ArgumentNullException(nameof(aoInterface));
            m_AsomBlockList = new List<byte[]>();
        }

        public byte[] GetBytes()
        {
            Interpret();
            return m_AsomBlockList.ToByteArray();
        }

        public byte[] GetConfigIdBytes()
        {
            return Array.Empty<byte>(); ;
        }

        public byte[] GetDiscriminatorBytes()
        {
            return GetBytes();
        }

        private void Interpret()
        {
            // Clearing here keeps repeated GetBytes calls from stacking up old blocks.
            m_AsomBlockList.Clear();
            // The dictionary is rebuilt on every call, so changed records are picked up.
            // ToDictionary throws if the source holds the same key twice.
            m_DataRecordsConf = m_AoInterface.GetDataRecords("DataRecordsConf").ToDictionary(x => x.Key, x => x.Value);
            // The order of these lookups, not the order of the source records, decides the order
            // of the bytes in the result, so reordering them changes the output and any hash built
            // from it.
            if (m_DataRecordsConf.TryGetValue(32881u, out byte[] datarecord32881))
            {
                m_AsomBlockList.Add(datarecord32881);
            }
            if (m_DataRecordsConf.TryGetValue(32850u, out byte[] datarecord32850))
            {
                m_AsomBlockList.Add(datarecord32850);
            }
            if (m_DataRecordsConf.TryGetValue(32849u, out byte[] datarecord32849))
            {
                m_AsomBlockList.Add(datarecord32849);
            }
            if (m_DataRecordsConf.TryGetValue(32912u, out byte[] datarecord32912))
            {
                m_AsomBlockList.Add(datarecord32912);
            }
            if (m_DataRecordsConf.TryGetValue(32812u, out byte[] datarecord32812))
            {
                m_AsomBlockList.Add(datarecord32812);
            }
            if (m_DataRecordsConf.TryGetValue(32813u, out byte[] datarecord32813))
            {
                m_AsomBlockList.Add(datarecord32813);
            }
            if (m_DataRecordsConf.TryGetValue(32800u, out byte[] datarecord32800))
            {
                m_AsomBlockList.Add(datarecord32800);
            }
        }
    }
}
