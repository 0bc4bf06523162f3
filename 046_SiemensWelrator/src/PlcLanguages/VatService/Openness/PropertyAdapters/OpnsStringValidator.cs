/*
 * IOpnsValidate implementation that forwards both text checks to OpnsStaticHelper and holds no
 * state of its own.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Umac.BL.Element.ObjectModel;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters
{ //StandardTabNoDebugging
    // Delegates framework validation to Block Logic implementation.
    public class OpnsStringValidator : IOpnsValidate
    {
        #region IOpnsValidate Members

        public void CheckSingleLineText(string text4SanityCheck, string attributeName)
        {
            // The two trailing arguments are passed as null in both CheckSingleLineText and
            // CheckName; any rejection of the text comes from the helper, not this class.
            OpnsStaticHelper.CheckSingleLineText(text4SanityCheck, attributeName, null, null);
        }

        public void CheckName(string text4SanityCheck, string attributeName)
        {
            OpnsStaticHelper.CheckForName(text4SanityCheck, attributeName, null, null);
        }

        #endregion
    }
}
