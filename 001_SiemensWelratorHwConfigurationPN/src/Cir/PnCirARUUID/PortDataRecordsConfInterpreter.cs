/*
 * Collects seven known DataRecordsConf records of a port adapter object, in a fixed order, as one
 * byte array. DataRecordsConfInterpreter creates one for each submodule whose type name is Port
 * and calls only GetBytes on it, since the config id and discriminator methods throw.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.BusinessLogic.AdapterFramework;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.PnCirARUUID
{
    public class PortDataRecordsConfInterpreter : IAsomInterpreter
    {
        private readonly IAdapterObject m_AoPort;
        private Dictionary<uint, byte[]> m_DataRecordsConf;
        private List<byte[]> m_AsomBlockList;

        public PortDataRecordsConfInterpreter(IAdapterObject aoPort)
        {
            m_AoPort = aoPort;
            m_AsomBlockList = new List<byte[]>();
        }

        public byte[] GetBytes()
        {
            // Clearing first keeps repeated calls from appending to the blocks of the previous
            // call.
            m_AsomBlockList.Clear();
            Interpret();
            return m_AsomBlockList.ToByteArray();
        }

        public byte[] GetConfigIdBytes()
        {
            throw new System.NotSupportedException();
        }

        public byte[] GetDiscriminatorBytes()
        {
            throw new System.NotSupportedException();
        }

        private void Interpret()
        {
            // The dictionary is rebuilt from the port on each call. A duplicate key in its records
            // makes ToDictionary throw.
            m_DataRecordsConf = m_AoPort.GetDataRecords("DataRecordsConf").ToDictionary(x => x.Key, x => x.Value);
            // The order of these lookups sets the order of the bytes in the result, and an absent
            // record is skipped without leaving a placeholder.
            if (m_DataRecordsConf.TryGetValue(32811u, out byte[] datarecord32811))
            {
                m_AsomBlockList.Add(datarecord32811);
            }
            if (m_DataRecordsConf.TryGetValue(32815u, out byte[] datarecord32815))
            {
                m_AsomBlockList.Add(datarecord32815);
            }
            if (m_DataRecordsConf.TryGetValue(32865u, out byte[] datarecord32865))
            {
                m_AsomBlockList.Add(datarecord32865);
            }
            if (m_DataRecordsConf.TryGetValue(32866u, out byte[] datarecord32866))
            {
                m_AsomBlockList.Add(datarecord32866);
            }
            if (m_DataRecordsConf.TryGetValue(32851u, out byte[] datarecord32851))
            {
                m_AsomBlockList.Add(datarecord32851);
            }
            if (m_DataRecordsConf.TryGetValue(32853u, out byte[] datarecord32853))
            {
                m_AsomBlockList.Add(datarecord32853);
            }
            if (m_DataRecordsConf.TryGetValue(32854u, out byte[] datarecord32854))
            {
                m_AsomBlockList.Add(datarecord32854);
            }
        }
    }
}
