/*
 * Gets the blocks a safety CPU must compile and sorts them by make action. The CPU is reduced to
 * its core object, and the make-consistency service returns its mandatory compile blocks. The item
 * factory wraps each block, and the result object splits the wrappers into check and compile sets.
 * Both services are registered in OnPostAttach. The consistency service is resolved on first use
 * and cached, while the item factory is resolved on every access.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLCrossRef;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TIAIntegration.Interfaces;


namespace Siemens.Welrator.Safety.Tia.TIAIntegration.Wrapper
{
    internal class MakeServiceWrapper : AbstractDlc, IMakeServiceWrapper
    {
        #region Construction

        private MakeServiceWrapper()
        {
        }

        #endregion Construction

        #region Private_Properties

        /// <summary>
        /// Stays null until the MakeConsistencyInfoService property first resolves it, and is
        /// reused after that.
        /// </summary>
        private IMakeConsistencyInfoService m_MakeConsistencyInfoService;

        private IMakeConsistencyInfoService MakeConsistencyInfoService
        {
            get
            {
                if (m_MakeConsistencyInfoService == null)
                {
                    m_MakeConsistencyInfoService = ServiceContainer.Resolve<IMakeConsistencyInfoService>();
                }

                return m_MakeConsistencyInfoService;
            }
        }

        private IMakeServiceItemFactory MakeItemFactory => Resolve<IMakeServiceItemFactory>();

        #endregion Private_Properties

        #region Interface_IMakeServiceWrapper

        /// <inheritdoc />
        public IMakeServiceResult GetItemsToCompile(IFCpu cpu)
        {
            if (cpu == null)
            {
                throw new ArgumentNullException(nameof(cpu));
            }

            // Safety project assumes a CPU
            ICoreObject cpuObject = cpu.ExtractEncapsulatedCoreObject();

            // Get PE for the objects belonging to the safety project
            IList<IMakeConsistencyInfoItem> makeItems = MakeConsistencyInfoService.GetMandatoryCompileBlocks(cpuObject);

            // MakeItemFactory is resolved again for each of these two calls.
            IList<IMakeItemWrapper> wrapperItems = MakeItemFactory.CreateMakeItemList(makeItems);

            return MakeItemFactory.CreateMakeServiceResult(wrapperItems);
        }

        #endregion

        protected override void OnPostAttach()
        {
            // The consistency service is registered by its type name, and the item factory is
            // registered by its implementing type.
            Register<IMakeConsistencyInfoService>("Siemens.Welrator.PlcLanguages.PLCrossRef.MakeConsistencyInfoService");
            Register<IMakeServiceItemFactory, MakeServiceItemFactory>();
        }
    }
}
