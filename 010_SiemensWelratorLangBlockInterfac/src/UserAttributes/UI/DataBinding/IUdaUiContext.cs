using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.UserAttributes.UI.DataBinding
{
    internal interface IUdaUiContext
    {
        /// <summary>
        /// Access to CommandProcessor.
        /// </summary>
        ICommandProcessor CommandProcessor { get; }

        /// <summary>
        /// Access to IMember.
        /// </summary>
        IMember Member { get; }

        /// <summary>
        /// Access to IUserAttributeService.
        /// </summary>
        IUserAttributeService UdaService { get; }

        /// Is context read only?
        bool IsReadOnly { get; }

        /// <summary>
        /// working context
        /// </summary>
        IWorkingContext WorkingContext { get; }

        /// <summary>
        /// The Local value of the UDA may differ from GetUdaValue, which can return an effective
        /// value.
        /// </summary>
        string GetLocalUdaValue(string udaId);
        UdaType GetUdaType(string udaId);
        string GetUdaValue(string udaId);
        /// <summary>
        /// Callers should check IsReadOnly before calling; the member is reachable through Member.
        /// </summary>
        void SetUdaValue(string udaId, string udaValue);
    }
}
