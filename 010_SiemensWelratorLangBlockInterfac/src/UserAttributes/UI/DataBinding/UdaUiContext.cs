using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.Lang.BlockInterface.UserAttributes.UI.DataBinding
{
    /// <summary>
    /// The context of the user attributes grid of one selected member: the member, its user attribute service (which
    /// reads and writes the values) and whether the page shows them read-only.
    /// </summary>
    public class UdaUiContext : IUdaUiContext
    {
        public UdaUiContext(IWorkingContext workingContext, IMember member, bool isReadOnly)
        {
            WorkingContext = workingContext;
            Member = member;
            IsReadOnly = isReadOnly;
        }

        public IWorkingContext WorkingContext { get; }

        public IMember Member { get; }

        public bool IsReadOnly { get; }

        public IUserAttributeService UdaService => Member?.GetService<IUserAttributeService>();

        public ICommandProcessor CommandProcessor
            => ((IWorkingContextServiceFacade)WorkingContextExtensionFacade.Instance).GetCommonService<ICommandProcessor>(WorkingContext);

        public string GetLocalUdaValue(string udaId) => UdaService?.GetLocalAttrValue(udaId);

        public UdaType GetUdaType(string udaId) => UdaService?.GetAttributeType(udaId) ?? UdaType.Undefined;

        public string GetUdaValue(string udaId) => UdaService?.GetAttributeValue(udaId);

        public void SetUdaValue(string udaId, string udaValue) => UdaService?.SetAttributeValue(udaId, udaValue);
    }
}
