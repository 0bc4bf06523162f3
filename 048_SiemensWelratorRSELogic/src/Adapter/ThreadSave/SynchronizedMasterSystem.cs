/*
 * Wraps an IMasterSystem on top of the container wrapper, which already wraps its modules. The
 * Master property and SetMasterSystemID are forwarded to the wrapped master system.
 */
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using System.Diagnostics;

namespace Siemens.Welrator.RSE.Logic.Adapter.ThreadSave
{
    public class SynchronizedMasterSystem : SynchronizedModuleContainer, IMasterSystem
    {
        private IMasterSystem m_MasterSystem;


        public SynchronizedMasterSystem(IMasterSystem masterSystem)
            : base(masterSystem)
        {

            m_MasterSystem = masterSystem;

        }

        /// <summary>
        /// Returns the wrapped master system's master as it is, not wrapped in SynchronizedMaster.
        /// </summary>
        public virtual IComponent Master
        {
            [DebuggerStepThrough]
            get
            {
                return m_MasterSystem.Master;
            }

        }

        public void SetMasterSystemID(int masterSystemID)
        {
            m_MasterSystem.SetMasterSystemID(masterSystemID);
        }



    }

}
