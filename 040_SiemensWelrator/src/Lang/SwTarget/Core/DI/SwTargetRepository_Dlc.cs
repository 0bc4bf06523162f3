/*
 * Hosts the software-target repository and the id/core-object mapping as a DLC. It serves
 * ISwTargetRepository and ISwTargetCoreObjectSupport by forwarding to objects that are built on
 * Attach. Attach first builds the data container from the working context. It then builds the
 * repository container from the working context plus that data container, so the repository's
 * data-access mapper and the core-target mapper kept here come from the same data container.
 * Detach drops both references, so the forwarding members need Attach to have run and Detach not
 * to have run yet.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.DI.SwTarget;
using Siemens.Welrator.Lang.SwTarget.Core.DAC;
using Siemens.Welrator.Lang.SwTarget.Core.DACPrivate;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Welrator.Lang.SwTarget.Core.DOL.Interfaces;
using Siemens.Welrator.Lang.SwTarget.Core.LegacyInternal;

namespace Siemens.Welrator.Lang.SwTarget.Core.DI
{
	internal class SwTargetRepository_Dlc : DlcBase, ISwTargetRepository, ISwTargetCoreObjectSupport
	{
        private ISwTargetRepository m_SwTargetRepository;
        private ICoreTargetMapper m_CoreTargetMapper;
		
		protected sealed override void Attach()
		{
			base.Attach();
			// The data container must exist before the repository container, whose services read
			// its TargetDataAccessMapper.
			var di_data = SwTargetRepository_Data_DiContainer.Create(new Services_Data(WorkingContext));
            var di = SwTargetRepository_DiContainer.Create(new Services(WorkingContext, di_data));
            m_CoreTargetMapper = di_data.CoreTargetMapper;
            m_SwTargetRepository = di.SwTargetRepository;
		}
		
		protected sealed override void Detach()
		{
			// References are cleared before base.Detach, which mirrors Attach, where base.Attach
			// runs first.
			m_CoreTargetMapper = null;
            m_SwTargetRepository = null;
			base.Detach();
		}

        public ISwTargetPrivate TryGet(byte[] id)
        {
            return m_SwTargetRepository.TryGet(id);
        }

        public ICoreObject TryGetCoreTarget(byte[] swTargetId)
        {
            return m_CoreTargetMapper.TryGetCoreTarget(swTargetId);
        }

        public byte[] TryGetSwTargetId(ICoreObject coreTarget)
        {
            return m_CoreTargetMapper.TryGetSwTargetId(coreTarget);
        }

        /// <summary>
        /// Services for the repository container; it takes its data-access mapper from the data
        /// container instead of building a new one.
        /// </summary>
        internal class Services : DiServicesBasedOnWorkingContext, SwTargetRepository_DiContainer.IServices
        {
            private readonly ISwTargetRepository_Data_DiContainer m_DiContainer_Data;

            internal Services(IWorkingContext workingContext, ISwTargetRepository_Data_DiContainer diContainer_Data) : base(workingContext)
            {
                if (diContainer_Data == null)
                    throw new ArgumentNullException("diContainer_Data");

                m_DiContainer_Data = diContainer_Data;
            }

            public ITargetDataAccessMapper TargetDataAccessMapper
            {
                get { return m_DiContainer_Data.TargetDataAccessMapper; }
            }
        }

        /// <summary>
        /// Services for the data container, giving CoreTargetMapper its project context and its
        /// IECPL check.
        /// </summary>
        internal class Services_Data : DiServicesBasedOnWorkingContext, SwTargetRepository_Data_DiContainer.IServices
        {
            internal Services_Data(IWorkingContext workingContext) : base(workingContext)
            {
            }

            public ICoreContext ProjectContext
            {
                // Each get loads the CorePersistence DLC by name and returns its project context
                // at that moment.
                get { return LoadDlc<ICorePersistence>("Siemens.Automation.ObjectFrame.CorePersistence").ProjectContext; }
            }

            public bool IsIecplDisabledForTarget(ICoreObject controllerTarget)
            {
                // The answer comes from PlcVersionInfo; CoreTargetMapper caches it per object.
                var result = PlcVersionInfo.IsIecplDisabledForTarget(controllerTarget);
                return result;
            }
        }
	}
}
