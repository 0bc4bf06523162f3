using System;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Converters
{
    /// <summary>
    /// Converter to set the <c>AvailablePositionNumber</c> attribute for ET200iSP reduntant Rack
    /// </summary>
    internal class ET200iSPAvailablePositionNumberConverter : DlcBase, IConverter
    {
        #region private members
        /// <summary>
        /// Name of the rack update ConverterName
        /// </summary>
        private const string rackUpdate = "ET200iSPConverter";
        #endregion

        #region IConverter Member

        /// <summary>
        /// This converter only acts when invoked under the rack update converter name; the name is
        /// compared with the default comparison.
        /// </summary>
        bool IConverter.Convert(ICoreObject headModule, IConvertInfo info, IConverterSupport support, IConverterContext context)
        {
            // check Conversion Context 
            if ((null == context) || (null == headModule) ||
                !context.ConverterName.Equals(rackUpdate))
            {
                return true;
            }


            return SetAvailablePositionNumberOfET200iSPReduntantRack(headModule);
        }

        private bool SetAvailablePositionNumberOfET200iSPReduntantRack(ICoreObject headModuleObject)
        {
            // Builds "1-2;1000;3-35": positions 1 to 2 and 3 to 35, plus the separate position
            // 1000 for the redundant slot.
            string availablePositionNumbers = "1-2;" + 1000.ToString() + ";3-35";

            // Find ET200iSP Reduntant Rack 
            // if the redundant slot is visible, fill the attribute AvailablePositionNumbers of the rack
            if (headModuleObject.GetConfigObject().AttributeAccess.GetAnyAttribute("RedundantSlotVisible", false))
            {

                // The rack is found from the head module; a missing rack is not an error and the
                // result stays true.
                ICoreObject rackObject = NavigationUtilities.GetRack(headModuleObject);
                if (rackObject == null)
                    return true;
                // The attribute is overwritten whenever the redundant slot is visible, whatever
                // value it held before.
                CoreAttributeAccess.SetAttribute(rackObject, "AvailablePositionNumbers", typeof(IPersistentExpandoData).FullName, availablePositionNumbers);
            }
            return true;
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
            var converter = new ET200iSPAvailablePositionNumberConverter();
            converter.Attach(workingContext);
            return converter;
        }
        #endregion
    }
}
