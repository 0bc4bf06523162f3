using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame.Meta.Property;
using System.ComponentModel;
using System.Drawing.Design;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// This abstract class provides methods for the other PropertyAdapters.
    /// </summary>
    internal abstract class PropertyAdapterCommonBase : TypeConverter
    {
        /// <summary>
        /// Holds the last localized error text. The overload that takes an ErrorState clears it, so
        /// after that call it is null.
        /// </summary>
        private MultiLanguageString m_MultiLanguageErrorInfo;

        /// <summary />
        protected MultiLanguageString MultiLanguageErrorInfo => this.m_MultiLanguageErrorInfo;

        /// <summary>
        /// Sets the error info the the specified values
        /// </summary>
        /// <param name="errorInfo">The Errorinfo that will be set</param>
        /// <param name="feedbackResourceId"></param>
        /// <param name="args">Additional arguments for the error info</param>
        /// <returns>True if the error info is set, otherwise false</returns>
        protected bool SetErrorInfo(IErrorInfo errorInfo, string feedbackResourceId, params object[] args)
        {
            // A null errorInfo leaves both the stored text and the caller's state unchanged.
            if (errorInfo == null)
            {
                return false;
            }

            // The resource is looked up in the BlockLogic feedback resources, with args used as
            // format arguments.
            this.m_MultiLanguageErrorInfo = new MultiLanguageString(
                feedbackResourceId,
                "Siemens.Simatic.Lang.BlockLogic",
                "Siemens.Simatic.PlcLanguages.BlockLogic.FeedbackBlocklogic",
                args);

            // Only the string form is written into errorInfo. The multi-language version stays
            // available through MultiLanguageErrorInfo.
            errorInfo.ErrorDescription = this.m_MultiLanguageErrorInfo.ToString();
            errorInfo.ErrorState = ErrorState.Error;

            return true;
        }

        /// <summary>
        /// Clears the error: the state becomes <see cref="ErrorState.NoError"/>.
        /// </summary>
        protected bool SetErrorInfo(IErrorInfo errorInfo)
        {
            return SetErrorInfo(errorInfo, ErrorState.NoError);
        }

        /// <summary>
        /// Sets the error info the the specified values
        /// </summary>
        /// <param name="errInfo">The Errorinfo that will be set</param>
        /// <param name="errState">The value which state is the error info</param>
        /// <param name="errDescr">An additional description which follow the error state (optional)</param>
        /// <returns>True if the error info is set, otherwise false</returns>
        protected bool SetErrorInfo(IErrorInfo errInfo, ErrorState errState, string errDescr = null)
        {
            if (errInfo == null)
            {
                return false;
            }
            // Cleared because any localized text from an earlier call no longer matches the new
            // state.
            this.m_MultiLanguageErrorInfo = null;
            errInfo.ErrorState = errState;
            // A null description keeps the description already in errInfo instead of clearing it.
            if (errDescr != null)
            {
                errInfo.ErrorDescription = errDescr;
            }

            return true;
        }

        /// <summary>
        /// Is object supported?
        /// </summary>
        /// <param name="iecplObject">iecplObject to be checked</param>
        /// <returns></returns>
        protected static bool IsSupported(IIECPLObject iecplObject)
        {
            bool rslt = false;
            IObjectState objectState = iecplObject?.ObjectState;
            if (objectState != null)
            {
                rslt = objectState.IsSupported;
            }
            return rslt;
        }

        /// <summary>
        /// Is Openness mode active?
        /// </summary>
        /// <param name="wc">Currently active working context</param>
        /// <returns></returns>
        protected static bool IsOpennessModeActive(IWorkingContext wc)
        {
            return OpnsStaticHelper.IsOpennessModeActive(wc);
        }
    }
}
