/*
 * Adds the IModule members to the component wrapper, each forwarding to the same module object the
 * base class received. Keeping the module in its own IModule-typed field lets these calls run
 * without a cast. Nothing is cached, so each call asks the wrapped module again.
 */
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using System;
using System.Diagnostics;

namespace Siemens.Welrator.RSE.Logic.Adapter.ThreadSave
{
    public class SynchronizedModule : SynchronizedComponent, IModule
    {
        /// <summary>
        /// Same object as the base class's component field, typed as IModule; it is assigned after
        /// the base constructor has stored it.
        /// </summary>
        IModule m_Module;

        public SynchronizedModule(IModule module)
            : base(module)
        {
            m_Module = module;
        }


        [DebuggerStepThrough]
        public string GetMLFB()
        {
            return m_Module.GetMLFB();
        }

        [DebuggerStepThrough]
        public int GetASiNr()
        {
            return m_Module.GetASiNr();
        }

        [DebuggerStepThrough]
        public bool Is400erCP()
        {
            return m_Module.Is400erCP();
        }

        [DebuggerStepThrough]
        public bool IsPME()
        {
            return m_Module.IsPME();
        }

        [DebuggerStepThrough]
        public bool IsHeadModule()
        {
            return m_Module.IsHeadModule();
        }

        [DebuggerStepThrough]
        public int GetChannelCount()
        {
            return m_Module.GetChannelCount();
        }

        [DebuggerStepThrough]
        public bool IsIntegrated()
        {
            return m_Module.IsIntegrated();
        }

        [DebuggerStepThrough]
        public int GetSlot()
        {
            return m_Module.GetSlot();
        }

        [DebuggerStepThrough]
        public int GetSubModulNumber()
        {
            return m_Module.GetSubModulNumber();
        }

        [DebuggerStepThrough]
        public bool IsDPMaster()
        {
            return m_Module.IsDPMaster();
        }

        [DebuggerStepThrough]
        public bool IsPnioController()
        {
            return m_Module.IsPnioController();
        }

        [DebuggerStepThrough]
        public bool IsCentralPowerSupply()
        {
            return m_Module.IsCentralPowerSupply();
        }

        /// <summary>
        /// Forwarded, so for a wrapped ASiCPMaster this is the odd ID it computed once at
        /// construction.
        /// </summary>
        [DebuggerStepThrough]
        public int GetUniqueDPSubsystemID()
        {
            return m_Module.GetUniqueDPSubsystemID();
        }

        [DebuggerStepThrough]
        public bool IsStationAddrBaugruppe()
        {
            return m_Module.IsStationAddrBaugruppe();
        }

        /// <summary>
        /// Both this setter and the query below go to the wrapped module, so a value set through
        /// the wrapper is read back from the same object.
        /// </summary>
        [DebuggerStepThrough]
        public void SetCPUInterfaceSupportsIOSystem()
        {
            m_Module.SetCPUInterfaceSupportsIOSystem();
        }

        [DebuggerStepThrough]
        public bool CPUInterfaceSupportsIOSystem()
        {
            return m_Module.CPUInterfaceSupportsIOSystem();
        }

        /// <summary>
        /// Both out parameters are filled only by the wrapped module; the wrapper does not touch
        /// them before or after the call.
        /// </summary>
        [DebuggerStepThrough]
        public void GetPLCFirmwareVersion(out long Version, out long SubVersion)
        {
            m_Module.GetPLCFirmwareVersion(out Version, out SubVersion);
        }
    }

}
