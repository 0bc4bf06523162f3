using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.Common.Toolbox;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters
{
    /// <summary>
    /// Error sink passed to validation; it starts with an empty description and an Ok state until a
    /// validator sets them.
    /// </summary>
    internal sealed class VatOpnsErrorInfo : IErrorInfo
    {
        #region /// Properties

        /// <summary>
        /// Description of error. Description is shown as error ToolTip.
        /// </summary>
        public string ErrorDescription
        {
            get;
            set;
        }

        /// <summary>
        /// The Errorstate.
        /// </summary>
        public ErrorState ErrorState
        {
            get;
            set;
        }

        #endregion /// Properties

        /// <summary>
        /// Constructor.
        /// </summary>
        public VatOpnsErrorInfo()
        {
            // Starts in the Ok state so that an untouched instance reports no error.
            ErrorDescription = string.Empty;
            ErrorState = ErrorState.Ok;
        }
    }
}
