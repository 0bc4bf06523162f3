/*
 * Converts a core object by finding the element at position number 125 of its container. When that
 * element's ConfigObjectTypeName attribute equals the exact 1.0 station manager type name, it is
 * rewritten to the 1.1 name. Conversion reports success in every case, including when there is no
 * container, no element at 125 or a different name. The IDlc part only stores the working context;
 * the other lifecycle members do nothing and Clone returns null.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.S7mEC
{
    internal class StationManagerConverter : Siemens.Automation.ObjectFrame.Conversion.IConverter, IDlc
    {
        #region Fields
        private IWorkingContext m_WorkingContext;
        #endregion

        #region IConverter Members

        public bool Convert(
            Siemens.Automation.ObjectFrame.ICoreObject objectToConvert,
            Siemens.Automation.ObjectFrame.Conversion.IConvertInfo info,
            Siemens.Automation.ObjectFrame.Conversion.IConverterSupport support,
            Siemens.Automation.ObjectFrame.Conversion.IConverterContext context)
        {
            // The container of the converted object is the rack searched below.
            Siemens.Automation.ObjectFrame.ICoreObject rack = Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetContainer(objectToConvert);
            if (rack != null)
            {
                Siemens.Automation.ObjectFrame.ICoreObject slot125 = Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetElementByPositionNumber(rack, 125);
                if (slot125 != null)
                {
                    Object value;
                    // The attribute is read under the IConfigBaseData interface name; a missing
                    // value leaves value null and the element unchanged.
                    CoreAttributeAccess.GetAttribute(slot125, "ConfigObjectTypeName", typeof(Siemens.Welrator.HwConfiguration.Model.IConfigBaseData).FullName, out value);
                    if (value != null && value.ToString() == "PC\\StationManager\\MDD_PC-Station-Manager_1.0")
                    {
                        CoreAttributeAccess.SetAttribute(slot125, "ConfigObjectTypeName", typeof(Siemens.Welrator.HwConfiguration.Model.IConfigBaseData).FullName, "PC\\StationManager\\MDD_PC-Station-Manager_1.1");
                    }
                }
            }
            // Returns true whether or not anything was rewritten.
            return true;
        }

        #endregion

        #region IDlc Members

        public bool Attach(IWorkingContext workingContext)
        {
            m_WorkingContext = workingContext;
            return true;
        }

        public PreDetachResults CanUnload
        {
           // Always reports that the converter can be unloaded.
           get { return PreDetachResults.CanUnload; }
        }
      
        public string ClassName
        {
            get { return GetType().Name; }
        }

        public IDlc Clone(IWorkingContext workingContext)
        {
            return null;
        }

        public void Detach()
        {
        }

        public void PostAttach()
        {            
        }

        public void PreDetach()
        {
        }

        public IWorkingContext WorkingContext
        {
            get { return m_WorkingContext; }
        }

        #endregion
    }
}
