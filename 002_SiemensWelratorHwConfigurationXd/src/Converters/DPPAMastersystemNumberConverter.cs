using System;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;
using System.Linq;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Converters
{
    /// <summary>
    /// Converter to set the <c>DP/PA Mastersystem number</c> attribute for DP/PA Link
    /// </summary>
    internal class DPPAMastersystemNumberConverter : DlcBase, IConverter
    {
        #region IConverter Member

        /// <summary>
        /// Always returns true, so a link that does not qualify never fails the conversion.
        /// </summary>
        bool IConverter.Convert(ICoreObject headModule, IConvertInfo info, IConverterSupport support, IConverterContext context)
        {
            // check Conversion Context 
            if ((null == context) || (null == headModule))
            {
                return true;
            }

            var submodules = NavigationUtilities.GetSubModules(headModule);
            // Only a head module with exactly one submodule is treated as a DP/PA link candidate.
            if (submodules.Count == 1)
            {
                IConfigBase PAMasterSubmodule = submodules[0].GetConfigObject();
                if (PAMasterSubmodule != null)
                {
                    if (IsPAMasterSubmoduel(PAMasterSubmodule))
                    {
                        
                        IConfigBase FDTMastersystem = NavigationUtilities.GetMasterSystem(PAMasterSubmodule);
                        if (FDTMastersystem != null)
                        {
                            SetMasterSystemNumber(PAMasterSubmodule, FDTMastersystem);
                        }
                    }
                    
                }
            }

            return true;
        }

        /// <summary>
        /// return true if the submodule is PA Master 
        /// </summary>
        /// <param name="Submodule"></param>
        /// <returns></returns>
        private bool IsPAMasterSubmoduel(IConfigBase Submodule)
        {
            string type = Submodule.AttributeAccess.GetAnyAttribute("Subtype", string.Empty);
            // Subtype is compared with exact, case-sensitive string equality.
            if (type == "Link.DpPa.Interface.PA")
                return true;
            return false;
        }

        /// <summary>
        /// set mastersystem number 
        /// </summary>
        /// <param name="interfaceModule">PA submodule</param>
        /// <param name="MastersystemOfInterface">master system of PA S=submodule</param>
        private void SetMasterSystemNumber(IConfigBase interfaceModule, IConfigBase MastersystemOfInterface)
        {
            // create method data
            interfaceModule.HwcnBasicsFacade.CreateMethodData();
            // Without the list of used numbers no decision can be made, so the current number is
            // left as is.
            int[] usedMasterSystemNumbers = GetUsedMasterSystemNumbers(MastersystemOfInterface);
            if (usedMasterSystemNumbers == null)
                return;
            int maxMasterSystemNumber = interfaceModule.AttributeAccess.GetAnyAttribute<int>("MastersystemNumberMax", 0);
            int minMasterSystemNumber = interfaceModule.AttributeAccess.GetAnyAttribute<int>("MastersystemNumberMin", 0);
            int currentMasterSystemNumber =
                MastersystemOfInterface.AttributeAccess.GetAnyAttribute<int>("PositionNumber", 0);
            // keep the current mastersystem number if it is in range and not duplicated
            if (currentMasterSystemNumber >= minMasterSystemNumber && currentMasterSystemNumber <= maxMasterSystemNumber && !CheckIfMasterSystemNumberIsDuplicated(usedMasterSystemNumbers, currentMasterSystemNumber))
            {
                return;
            }
            // The new number skips the current one, which is out of range or duplicated.
            int masterSystemNumber = GetMasterSystemNumber(currentMasterSystemNumber, usedMasterSystemNumbers, minMasterSystemNumber, maxMasterSystemNumber);
            if (masterSystemNumber != -1)
            {
                // 1 is accepted even outside the min to max range; with the default bounds of 0
                // and 0 the result is 0 and is only written if it lies in range.
                if (masterSystemNumber == 1 || (masterSystemNumber >= minMasterSystemNumber && masterSystemNumber <= maxMasterSystemNumber))
                {
                    MastersystemOfInterface.AttributeAccess.SetAnyAttribute("PositionNumber", masterSystemNumber);
                    // The limits are stored on the master system together with the new number.
                    MastersystemOfInterface.AttributeAccess.SetAnyAttribute("MaxMastersystemNumber", maxMasterSystemNumber);
                    MastersystemOfInterface.AttributeAccess.SetAnyAttribute("MinMastersystemNumber", minMasterSystemNumber);
                }
            }
        }
        
        /// <summary>
        /// Gets the master system number.
        /// </summary>
        /// <param name="oldPosition">The old position.</param>
        /// <param name="usedPositionNumbers">The used position numbers.</param>
        /// <param name="minPosition">The minimum position.</param>
        /// <param name="maxPosition">The maximum position.</param>
        /// <returns>the first free master system number in range other than the old one, or -1</returns>
        private int GetMasterSystemNumber(int oldPosition, int[] usedPositionNumbers, int minPosition, int maxPosition)
        {
            // With one allowed value it is returned even if already used or equal to the old
            // number, e.g. min = max = 5 gives 5.
            if (minPosition == maxPosition)
            {
                return minPosition;
            }
            // Returns the lowest free number, e.g. range 1 to 4, used {1,2}, old 2 gives 3; -1 if
            // none is free.
            for (int i = minPosition; i <= maxPosition; i++)
            {
                if (i != oldPosition && !usedPositionNumbers.Contains(i))
                {
                    return i;
                }
            }
            return -1;
        }
        
        /// <summary>
        /// Determines whether [is mastersystem number duplicated] [the specified used position numbers].
        /// </summary>
        /// <param name="usedPositionNumbers">The used position numbers.</param>
        /// <param name="positionNumber">The position number.</param>
        /// <returns>true if mastersystem number is duplicated</returns>
        private bool CheckIfMasterSystemNumberIsDuplicated(int[] usedPositionNumbers, int positionNumber)
        {
            // True only when the number occurs at least twice, because the list of used numbers
            // includes the master system's own number.
            return usedPositionNumbers.GroupBy(x => x).Any(group => group.Key == positionNumber && group.Count() > 1);
        }

        /// <summary>
        /// Gets the used master system numbers.
        /// </summary>
        /// <param name="MastersystemOfInterface">The mastersystem of interface.</param>
        /// <returns>Used master system numbers</returns>
        private int[] GetUsedMasterSystemNumbers(IConfigBase MastersystemOfInterface)
        {
            // The used numbers come back through the method data's "UsedPositions" argument, not
            // through the return value.
            IMethodData callMethodData = MastersystemOfInterface.HwcnBasicsFacade.CreateMethodData();
            callMethodData.Name = "GetUsedPositionNumbers";
            callMethodData.Arguments["Object"] = MastersystemOfInterface;
            callMethodData.Arguments["TypeOfObject"] = BusinessLogic.Constants.Methods.GenerateNumber.Types.MASTERSYSTEM;
            // Both the call itself and its return value must be true; otherwise null tells the
            // caller to skip.
            if ((bool)MastersystemOfInterface.BaseActions.CallMethod(callMethodData) && (bool)callMethodData.ReturnValue)
            {
                return (int[])callMethodData.Arguments["UsedPositions"];
            }

            return null;
        }

        #endregion

        #region DlcBase members
        /// <summary>
        /// Clone dlc instance
        /// </summary>
        /// <param name="workingContext">The working context</param>
        /// <returns>IDlc</returns>
        public override IDlc Clone(IWorkingContext workingContext)
        {
            var converter = new DPPAMastersystemNumberConverter();
            converter.Attach(workingContext);
            return converter;
        }
        #endregion
    }
}
