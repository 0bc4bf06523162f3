namespace Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>
    /// Keeps the extension factories of the Ethernet nodes, per interface submodule (and per
    /// attribute for the attribute-changed extensions), so a node asks them when it changes or is
    /// checked.
    /// </summary>
    public interface INodeIEExtensionContainerService
    {
        void RegisterAttributeChangedINodeIEExtensionFactory(string attributeName, ObjectId interfaceSubmoduleId, INodeIEAttributeChangedExtensionFactory factory);

        void UnregisterAttributeChangedINodeIEExtensionFactory(string attributeName, ObjectId interfaceSubmoduleId);

        void RegisterConsistencyCheckINodeIEExtensionFactory(ObjectId interfaceSubmoduleId, INodeIEConsistencyCheckExtensionFactory factory);

        void UnregisterConsistencyCheckINodeIEExtensionFactory(ObjectId interfaceSubmoduleId);
    }
}
