/*
 * Provides the single set of UI resources for the safety provider list type: the undo text, the
 * list and folder icons, and the selection error message. Each value is read from the ProviderList
 * resources on every access.
 */
using Siemens.Welrator.Safety.OpcUa.Client.ProviderListType.Resources;
using Siemens.Welrator.OpcUa.BusinessLogic.Utilities;


namespace Siemens.Welrator.Safety.OpcUa.Client.List
{
    using Siemens.Automation.Basics;
    using System.Drawing;
    using global::OpcUa.Itf.Interfaces.ListTypes;
    using Access = System.Linq.Expressions.Expression<System.Func<string>>;

    public class SafetyProviderListTypeResources : ClientInterfaceListTypeResourcesBase, IClientInterfaceListTypeResources
    {
        public static SafetyProviderListTypeResources Instance { get; } = new SafetyProviderListTypeResources();


        private SafetyProviderListTypeResources()
        {
        }

        public override MultiLanguageString UndoAddList
        {
            get
            {
                // The undo text reuses the add-list string rather than a separate undo resource.
                return MultiLanguage.Load((Access)(() => ProviderList.AddNewSafetyProviderList));
            }
        }

        public override Icon ListIcon => ProviderList.ICO_PE_OPC_UA_SafetyProviderList;

        public override Icon FolderIcon => ProviderList.ICO_PE_OPC_UA_SafetyProviderListFolder;

        public override string ListSelectError => ProviderList.Msg_Error_Select_SafetyProviderList;

    }
}
