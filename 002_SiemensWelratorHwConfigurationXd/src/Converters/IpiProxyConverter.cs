using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.XddBusinessLogic.IPI;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Converters
{
    /// <summary>
    /// Class for handling the conversion of the ET200SP_SystemModules and ET200SP_SafeModules
    /// which are going to combined for creation of the IPI-Proxy.
    /// </summary>
    [DLC]
    internal class IpiProxyConverter : IConverter
    {
        /// <summary>
        /// The CPU carries at most 8 numbered PositionNumber slots, and only these are checked for
        /// duplicates.
        /// </summary>
        private const byte c_MaxNumberOfIpiProxyPositionNumber = 8;

        /// <summary>
        /// Workingcontext of Dlc
        /// </summary>
        private Automation.Basics.IWorkingContext m_WorkingContext;

        #region IConverter Members

        /// <summary>
        /// Performs the actual conversion.
        /// </summary>
        /// <param name="objectToConvert">The object which should be converted</param>
        /// <param name="info">The ConvertInfo container</param>
        /// <param name="support">The ConverterSupport</param>
        /// <param name="context">Context of the converter manager.</param>
        /// <returns>True, if the conversion was successfull, else false</returns>
        public bool Convert(ICoreObject objectToConvert, IConvertInfo info, IConverterSupport support, IConverterContext context)
        {
            // The slots are rewritten only when at least two of them share a value; otherwise the
            // object is left as is.
            if (HasDuplicatePositionNumbers(objectToConvert))
            {
                // Since OMS 8sp1 / UM 9.1 / GSD of S7-1500 2.1 duplicate position numbers are not possible anymore.
                // Duplicate position numbers can come up when upgrading from older versions of the portal / UM. 
                // To be able to open it correctly we have to fix this position number here.
                List<int> sortedSubmodulesPositionNumbers = GetSortedSubmodulesPositionNumbers(objectToConvert);

                // Slot i+1 gets the i-th smallest submodule position, so the slots become
                // ascending. Slots beyond the submodule count keep their old values.
                for (int i = 0; i < sortedSubmodulesPositionNumbers.Count; i++)
                {
                    string attributeName = IpiUtilities.GeneratePositionNumberAttributeName("PositionNumber", i + 1);
                    // The value is stored as an IPersistentExpandoData attribute, the same set
                    // that HasDuplicatePositionNumbers reads.
                    CoreAttributeAccess.SetAttribute(objectToConvert, attributeName, typeof(IPersistentExpandoData).FullName, sortedSubmodulesPositionNumbers[i]);
                }
            }

            return true;
        }

        /// <summary>
        /// Stores the working context.
        /// </summary>
        /// <param name="workingContext">The working context</param>
        public bool Attach(Automation.Basics.IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        /// <summary>
        /// Does nothing currently.
        /// </summary>
        public Automation.Basics.PreDetachResults CanUnload
        {
            get
            {
                return PreDetachResults.Ok;
            }
        }

        /// <summary>
        /// Returns class name.
        /// </summary>
        public string ClassName
        {
            get
            {
                return this.GetType().Name;
            }
        }

        /// <summary>
        /// Returns null.
        /// </summary>
        /// <param name="workingContext">The requested working context</param>
        public Automation.Basics.IDlc Clone(Automation.Basics.IWorkingContext workingContext)
        {
            return null;
        }

        /// <summary>
        /// Does nothing currently.
        /// </summary>
        public void Detach()
        {
        }

        /// <summary>
        /// Does nothing currently.
        /// </summary>
        public void PostAttach()
        {
        }

        /// <summary>
        /// Does nothing currently.
        /// </summary>
        public void PreDetach()
        {
        }

        /// <summary>
        /// The working context.
        /// </summary>
        public Automation.Basics.IWorkingContext WorkingContext
        {
            get
            {
                return m_WorkingContext;
            }
        }

        #endregion

        /// <summary>
        /// Determine the sorted version of available submodules position numbers for the given cpu.
        /// </summary>
        /// <param name="cpu">CPU in which the submodules are present.</param>
        /// <returns>The sorted list of submodule's position numbers.</returns>
        private List<int> GetSortedSubmodulesPositionNumbers(ICoreObject cpu)
        {
            List<int> submodulesPositionNumbers = new List<int>();

            using (ICoreObjectCollection submodulesOfCpu = NavigationUtilities.GetInterfaceSubmodules(cpu))
            {
                foreach (ICoreObject submoduleInCpu in submodulesOfCpu)
                {
                    int positionNumber;
                    // Submodules whose PositionNumber cannot be read are left out, so the list can
                    // be shorter than the submodule count.
                    if (CoreAttributeAccess.GetAttribute(submoduleInCpu, "PositionNumber", typeof(IDeviceItemData).FullName, out positionNumber, -99, false) == CoreAttributeAccess.AccessCode.None)
                    {
                        submodulesPositionNumbers.Add(positionNumber);
                    }
                }
            }

            // The sort fixes which submodule position goes to which numbered slot.
            submodulesPositionNumbers.Sort();

            return submodulesPositionNumbers;
        }

        /// <summary>
        /// Determine if there are any duplicate position numbers of submodules for the given cpu.
        /// </summary>
        /// <param name="cpu">CPU which contains the submodules (SafeInlet / SafeDeviceDriver) which has to be compared for duplicate position numbers.</param>
        /// <returns>true if there are duplicate position numbers, otherwise false</returns>
        private bool HasDuplicatePositionNumbers(ICoreObject cpu)
        {
            var allIpiProxyPositionNumbers = new List<int>();

            // Create a list with all possible position numbers
            for (var safeInletIndex = 1; safeInletIndex <= c_MaxNumberOfIpiProxyPositionNumber; safeInletIndex++)
            {
                var attributeName = IpiUtilities.GeneratePositionNumberAttributeName("PositionNumber", safeInletIndex);

                int positionNumber;
                // Slots that cannot be read are skipped, so only existing slots take part in the
                // comparison; the -99 default never enters the list.
                if (CoreAttributeAccess.GetAttribute(cpu, attributeName, typeof(IPersistentExpandoData).FullName, out positionNumber, -99, false) == CoreAttributeAccess.AccessCode.None)
                {
                    allIpiProxyPositionNumbers.Add(positionNumber);
                }
            }

            // True when any value appears more than once, e.g. slots 3, 5, 3 give true.
            return allIpiProxyPositionNumbers.GroupBy(n => n).Any(c => c.Count() > 1);
        }
    }
}
