#region Using directives

using System;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

#endregion

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace {
#region IntellisenseHMIObjectSolution

/// <summary>
/// Wraps one project object as a suggestion; the display string is the friendly name or, failing
/// that, the full name without the default system folder.
/// </summary>
public class IntellisenseHMIObjectSolution : IAutoCompleteSolution {
    public IntellisenseHMIObjectSolution(IHmiObject solutionObj) {
        solutionObject = solutionObj;

        if (solutionObj != null) {
            try {
                // use item.UserFriendlyName if it is available
                solutionString = solutionObj.UserFriendlyName;

                if (String.IsNullOrEmpty(solutionString)) {
                    // since we get to know the object folder, we will cut-off it to hide it by presenting
                    solutionString = solutionObj.FullName;

                    if (null != solutionObj.Manager) {
                        try {
                            String objDefaultFolder = solutionObj.Manager.GetDefaultSystemFolder(solutionObj).FullName;
                            // Example: with default folder "Tags" and full name "Tags\Motor1", the
                            // shown text becomes "Motor1".
                            if (solutionString.StartsWith(objDefaultFolder)) {
                                solutionString = solutionString.Substring(objDefaultFolder.Length);
                                if (solutionString.StartsWith("\\")) {
                                    solutionString = solutionString.Substring(1);
                                }
                            }
                        }
                        catch (SystemException sysExc) {
                            // just not fancy, no choice to do more at this point
                            ErrorService.AddMessageToLogFile(this, sysExc);
                        }
                    }
                }
            }
            catch (SystemException sysExc) {
                // Since we were not able to provide a better name, we do need at least the plain one and notice the exception
                ErrorService.AddMessageToLogFile(this, sysExc);
                // Fallback when reading the friendly or full name fails; a failure only in the
                // folder lookup keeps the full name.
                solutionString = solutionObj.Name;
            }
        }
    }

    #region IAutoCompleteSolution Members

    object IAutoCompleteSolution.Solution {
        get { return solutionObject; }
    }

    string IAutoCompleteSolution.DisplayString {
        get { return solutionString; }
    }

    Icon IAutoCompleteSolution.DisplayIcon {
        get { return null; }
    }

    string IAutoCompleteSolution.ToolTip {
        get { return null; }
    }

    #endregion

    #region private members

    private string solutionString;
    private IHmiObject solutionObject;

    #endregion
}

#endregion

}
