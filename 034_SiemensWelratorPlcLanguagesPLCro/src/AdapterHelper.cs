/*
 * Checks a filter text through FilterManager.CheckTextInput and writes the result into errorInfo:
 * StrongError with the returned description when the text is invalid, OK with an empty description
 * when it is valid.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.UI.Controls;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
  internal static class AdapterHelper
  {
    static internal bool ValidateFilterInput(FilterManager filterManager, object inputValue, ref IErrorInfo errorInfo)
    {
      // A null input returns false and leaves errorInfo unchanged.
      if (inputValue != null)
      {
        if (errorInfo == null)
        {
          errorInfo = new RolloutInfo(string.Empty, ErrorState.OK);
        }
        // The formatted text is discarded; only the validity flag and the description are used.
        bool valid = filterManager.CheckTextInput(inputValue.ToString(), out var outputText, out var errorDescription);

        if (!valid)
        {
          errorInfo.ErrorState = ErrorState.StrongError;
          errorInfo.ErrorDescription = errorDescription;
        }
        else
        {
          errorInfo.ErrorState = ErrorState.OK;
          errorInfo.ErrorDescription = string.Empty;
        }
        return valid;
      }
      return false;
    }
  }
}
