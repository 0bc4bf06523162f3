/*
 * Extends the module wrapper with the single IMaster member, forwarding the master-system address
 * query to the wrapped master, which the base class also holds as a module.
 */
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using System.Diagnostics;

namespace Siemens.Welrator.RSE.Logic.Adapter.ThreadSave
{
    public class SynchronizedMaster : SynchronizedModule, IMaster
    {
        private IMaster m_Master;

        public SynchronizedMaster(IMaster master)
            : base(master)
        {
            m_Master = master;
        }


        [DebuggerStepThrough]
        public ComponentInfoBaseGetAddressReturnValue GetMasterSystemAddressInfo()
        {
            return m_Master.GetMasterSystemAddressInfo();
        }
    }

}
