/*
 * Converts any object to an HMI text, giving null for null input and for any object that is not an
 * HMI text.
 */
#region Using directives

using System;
using ComponentModel = System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Database.Helpers;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Text = Siemens.Welrator.Hmi.Utah.Text;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;

#endregion

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace {
    public class IntellisenseHelper {
        public static Text.IHmiText GetHMITextFromObject(Object srcObject) {
            Text.IHmiText hmiText = null;
            if (srcObject != null) {
                // The "as" cast gives null instead of throwing when srcObject is some other type.
                hmiText = srcObject as Text.IHmiText;
            }
            return hmiText;
        }
    }
}
