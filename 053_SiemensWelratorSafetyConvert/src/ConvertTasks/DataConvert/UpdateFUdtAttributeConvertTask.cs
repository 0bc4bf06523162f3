/*
 * Upgrades user data type blocks of the context CPU with the F-UDT converter supplied at
 * construction. The object collector decides which UserTypeData objects need upgrading. Each one
 * is handed to the converter in the order the collector returns them.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.Library.MasterCopy;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    internal class UpdateFUdtAttributeConvertTask : BaseConvertTask<MainConvertContext>
    {
        private readonly IObjectCollector m_ObjectCollector;
        private readonly IFUdtConverter m_OldFUdtConverter;

        /// <summary>
        /// Both dependencies are mandatory; a null throws ArgumentNullException naming the
        /// parameter.
        /// </summary>
        public UpdateFUdtAttributeConvertTask(IObjectCollector objectCollector, IFUdtConverter oldFUdtConverter)
        {
            if (objectCollector == null)
            {
                throw new ArgumentNullException("objectCollector");
            }
            if (oldFUdtConverter == null)
            {
                throw new ArgumentNullException("oldFUdtConverter");
            }

            m_ObjectCollector = objectCollector;
            m_OldFUdtConverter = oldFUdtConverter;
        }

        public override void Run()
        {
            Convert(Context.Cpu);
        }

        private void Convert(IUnspecificCpu cpu)
        {
            // If the collector returns nothing, Run does no work. The CPU is not checked for being
            // an F-CPU here.
            foreach (ICoreObject block in m_ObjectCollector.GetObjectsToUpgrade(cpu, typeof(UserTypeData)))
            {
                m_OldFUdtConverter.Convert(block);
            }
        }
    }
}
