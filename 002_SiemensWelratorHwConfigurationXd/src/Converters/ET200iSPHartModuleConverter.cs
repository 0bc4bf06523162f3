/*
 * Fills in missing HART diagnostic attributes with zero on a module during conversion. Convert
 * acts only when the context names the "ET200iSPHartModule" converter. It then builds twelve
 * attribute names and writes 0 to each one that the module does not yet hold as persistent expando
 * data. Clone creates a fresh instance that is attached to the given working context.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Conversion;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using System.Globalization;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Converters
{
    internal class ET200iSPHartModuleConverter : DlcBase, IConverter
    {
        /// <summary>
        /// Name of the converter.
        /// </summary>
        private const string converterName = "ET200iSPHartModule";

        #region IConverter Member

        /// <summary>
        /// When the context or module is null, or the converter name differs under ordinal
        /// comparison, this returns true without changes, so other conversions pass through
        /// untouched.
        /// </summary>
        bool IConverter.Convert(ICoreObject module, IConvertInfo info, IConverterSupport support, IConverterContext context)
        {
            // check Conversion Context 
            if ((null == context) || (null == module) || !context.ConverterName.Equals(converterName,StringComparison.Ordinal))
                return true;
            return SetDiagnosticsAttributes(module);
        }

        /// <summary>
        /// Set the diagnostic attributes for ET 200iSP HART module
        /// </summary>
        /// <param name="module"></param>
        /// <returns></returns>
        private bool SetDiagnosticsAttributes(ICoreObject module)
        {
            // set diagnostics attributes
            var attributeNames = new List<string>();
            // Indices 0 to 3, with three names each, give twelve names. For example, index 2
            // yields Id_Wire_break_2, Id_Group_diagnostics_2 and Id_Over_Underflow_2.
            for (var attributeIndex = 0; attributeIndex < 4; attributeIndex++)
            {
                // InvariantCulture keeps the index digits in the names independent of the current
                // locale.
                attributeNames.Add(string.Format(CultureInfo.InvariantCulture, "Id_Wire_break_{0}", attributeIndex));
                attributeNames.Add(string.Format(CultureInfo.InvariantCulture, "Id_Group_diagnostics_{0}", attributeIndex));
                attributeNames.Add(string.Format(CultureInfo.InvariantCulture, "Id_Over_Underflow_{0}", attributeIndex));
            }

            var persistentDataType = typeof(IPersistentExpandoData).FullName;
            // goto basic facade
            IConfigBase modulebase = module.GetConfigObject();
            var attributeAccess = modulebase.AttributeAccess;

            foreach (var attributeName in attributeNames)
            {
                object attributeValue;
                // The value is read on the core object under the persistent expando data type. A
                // null result counts as absent, and only then is 0 written through the config
                // object's attribute access, so values that are already set are kept.
                CoreAttributeAccess.GetAttribute(module, attributeName, persistentDataType, out attributeValue);
                if (attributeValue == null)
                    attributeAccess.SetAnyAttribute(attributeName, (int)0);
            }
            // This returns true whether or not any attribute was written.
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
            var converter = new ET200iSPHartModuleConverter();
            converter.Attach(workingContext);
            return converter;
        }
        #endregion
    }
}
