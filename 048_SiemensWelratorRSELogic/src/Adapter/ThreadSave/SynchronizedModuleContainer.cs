/*
 * Wraps an IModuleContainer and, unlike the plain component wrapper, also wraps its modules. The
 * constructor reads container.Modules once and stores a SynchronizedMaster for each module that
 * implements IMaster and a SynchronizedModule for each other module. Modules then exposes that
 * stored list read-only. The remaining container members forward to the wrapped container, except
 * GetBGTTyp, which returns a fixed value.
 */
using Siemens.Welrator.Rse.Interfaces.Adapter;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.StlStructures;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace Siemens.Welrator.RSE.Logic.Adapter.ThreadSave
{
    public class SynchronizedModuleContainer : SynchronizedComponent, IModuleContainer
    {
        IModuleContainer m_Container;
        /// <summary>
        /// Filled once in the constructor, in the order of container.Modules; later reads of
        /// Modules return this list, not a fresh read of the wrapped container.
        /// </summary>
        List<IModule> m_SynchonizedModules;



        public SynchronizedModuleContainer(IModuleContainer container)
            : base(container)
        {
            // The base constructor has already run with the same argument and stored it unchecked,
            // so this is the first place a null container is rejected.
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }
            m_Container = container;


            m_SynchonizedModules = new List<IModule>();
            foreach (IModule module in container.Modules)
            {
                // Masters are tested first so they keep their IMaster member; wrapped as a plain
                // SynchronizedModule they would lose GetMasterSystemAddressInfo.
                if (module is IMaster)
                {
                    m_SynchonizedModules.Add(new SynchronizedMaster(module as IMaster));
                }
                else
                {
                    m_SynchonizedModules.Add(new SynchronizedModule(module));
                }
            }

        }

        public ReadOnlyCollection<IModule> Modules
        {
            get
            {
                // Each call builds a new read-only view over the same list; callers cannot add to
                // it through the view.
                return new ReadOnlyCollection<IModule>(m_SynchonizedModules);
            }
        }

        [DebuggerStepThrough]
        public ABN GetGSDABN()
        {
            return m_Container.GetGSDABN();
        }

        [DebuggerStepThrough]
        public bool IsPBStationOnIepbLink()
        {
            return m_Container.IsPBStationOnIepbLink();
        }

        [DebuggerStepThrough]
        public void Add(IModule module)
        {
            m_Container.Add(module);
        }

        [DebuggerStepThrough]
        public SlaveAlarmModes GetSlaveAlarmMode()
        {
            return m_Container.GetSlaveAlarmMode();
        }

        [DebuggerStepThrough]
        public bool IsS5Rack()
        {
            return m_Container.IsS5Rack();
        }

        [DebuggerStepThrough]
        public bool IsIepbLink()
        {
            return m_Container.IsIepbLink();
        }

        public bool IsInternal()
        {
            return m_Container.IsInternal();
        }

        [DebuggerStepThrough]
        public bool IsDPInternal()
        {
            return m_Container.IsDPInternal();
        }

        [DebuggerStepThrough]
        public RseSlaveType GetSlaveType()
        {
            return m_Container.GetSlaveType();
        }

        [DebuggerStepThrough]
        public bool IsISlaveMaster()
        {
            return m_Container.IsISlaveMaster();
        }

        [DebuggerStepThrough]
        public int GetSubSystemId()
        {
            return m_Container.GetSubSystemId();
        }

        /// <summary>
        /// Does not consult the wrapped container and always returns cBgtUndefined.
        /// </summary>
        [DebuggerStepThrough]
        public TBGTTyp GetBGTTyp()
        {
            return TBGTTyp.cBgtUndefined;
        }

    }
}
