using System.Collections.Generic;
using OpcUa.Itf.Interfaces.Nodes;
using OpcUa.Itf.Interfaces.ProductExtension.Base;
using OpcUa.Itf.Interfaces.UI;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.OpcUa.BusinessLogic.Nodes;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.UI;
using ListDataNode = global::Siemens.Welrator.OpcUa.Base.Types.ListDataNode;

namespace Siemens.Welrator.Safety.OpcUa.Client.UI
{
    /// <summary>
    /// Represents the UI extension.
    /// </summary>
    /// <seealso cref="T:OpcUa.Itf.Interfaces.UI.IOpcUaClientUiExtension" />
    internal class OpcUaClientUiExtension : AbstractDlc, IOpcUaClientUiExtension
    {
        private OpcUaClientUiExtension()
        {
        }

        /// <summary>
        /// Resolved on every access, so it depends on the registration made in OnPostAttach having
        /// run first.
        /// </summary>
        private IClientService ClientService => Resolve<IClientService>();

        /// <summary>
        /// Resolved on every access, like ClientService, and only valid after OnPostAttach has
        /// registered the implementation.
        /// </summary>
        private ISafetyDetector NodeExtension => Resolve<ISafetyDetector>();

        private IOpcUaUiExtensionPropertyView m_PropertyView;

        /// <summary>
        /// Gets the property view override.
        /// </summary>
        /// <value>
        /// The property view.
        /// </value>
        public IOpcUaUiExtensionPropertyView PropertyView => m_PropertyView ?? (m_PropertyView = CreatePropertyView());

        /// <summary>
        /// A single icon helper shared by all TryGetIcon calls of this extension instance.
        /// </summary>
        private OpcUaSafetyIcon m_OpcUaSafetyIcon = new OpcUaSafetyIcon();

        /// <summary>
        /// Called when this <see cref="T:Siemens.Welrator.Safety.Interface.AbstractDlc"/> was added to the application.
        /// This is used for implementation registrations for <see cref="M:Siemens.Welrator.Safety.Interface.AbstractDlc.Resolve(System.Type,System.Object)"/> calls.
        /// </summary>
        protected override void OnPostAttach()
        {
            // Registration is by type-name string, so renaming or moving that class breaks Resolve
            // at run time, not at compile time.
            Register<IClientService>("Siemens.Welrator.Safety.OpcUa.Client.ClientService");
            Register<ISafetyDetector>("Siemens.Welrator.Safety.OpcUa.Base.Integration.SafetyDetector");
        }

        private IOpcUaUiExtensionPropertyView CreatePropertyView()
        {
            return new OpcUaClientUiExtensionPropertyView(ClientService, NodeExtension);
        }

        /// <summary>
        /// Determines whether safety childs allowed.
        /// </summary>
        /// <param name="node">The safety node.</param>
        /// <returns>
        ///   <c>true</c> if safety childs allowed otherwise, <c>false</c>.
        /// </returns>
        public bool AllowsChildRows(IDataNode node)
        {
            // Child rows are refused only for a node that is both a safety provider and a
            // ListDataNode; any other node keeps the default.
            return !NodeExtension.IsSafetyProvider(node) || !(node is ListDataNode);
        }

        /// <summary>
        /// Determines whether safety provider list rename is allowed.
        /// </summary>
        /// <param name="dataNode">The data node.</param>
        /// <returns>
        ///   <c>true</c> if safety provider list rename is allowed otherwise, <c>false</c>.
        /// </returns>
        public bool AllowListRename(IDataNode dataNode)
        {
            // Only nodes recognized as safety provider lists are blocked; every other list may be
            // renamed.
            return !SafetyObjectDetector.IsSafetyProviderListNode(dataNode);
        }

        /// <summary>
        /// Determines whether safety provider list copy is allowed.
        /// </summary>
        /// <param name="dataNode">The data node.</param>
        /// <returns>
        ///   <c>true</c> if safety provider list copy is allowed otherwise, <c>false</c>.
        /// </returns>
        public bool AllowListCopy(IDataNode dataNode)
        {
            return !SafetyObjectDetector.IsSafetyProviderListNode(dataNode);
        }

        /// <summary>
        /// Determines whether list can be pasted at safety folder.
        /// </summary>
        /// <param name="dataNode">The data node.</param>
        /// <returns>
        ///   <c>true</c> if list can be pasted at safety folder otherwise, <c>false</c>.
        /// </returns>
        public bool AllowFolderPaste(IDataNode dataNode)
        {
            // Pasting is refused only into the container that holds the client's safety provider
            // lists.
            return !SafetyObjectDetector.IsClientSafetyProviderListContainer(dataNode);
        }

        /// <summary>
        /// Determines whether this control extension allows the node to be rename (works only within opc ua client package).
        /// </summary>
        /// <param name="node">The node for rename.</param>
        /// <returns><c>true</c> if rename is allowed otherwise; else <c>false</c>.</returns>
        public bool AllowNodeRename(IDataNode node)
        {
            // Uses the same rule as AllowsChildRows, so a safety provider list node cannot be
            // renamed while other nodes can.
            return !NodeExtension.IsSafetyProvider(node) || !(node is ListDataNode);
        }

        /// <summary>
        /// Determines whether this extension allow the node to be deleted.
        /// </summary>
        /// <param name="node">The node.</param>
        /// <returns><c>true</c> if delete is allowed otherwise; else <c>false</c>.</returns>
        public bool AllowNodeDelete(IDataNode node)
        {
            // This extension never blocks deletion, including for safety nodes.
            return true;
        }

        /// <summary>
        /// Returns an icon that is used in the tree-view for inserted nodes.
        /// </summary>
        /// <param name="node">The node</param>
        /// <param name="imageResource">The image for the node</param>
        /// <returns>true if an image is returned for the given node, else false (e.g. default image shall be used)</returns>
        public bool TryGetImage(IDataNode node, out ImageResource imageResource)
        {
            imageResource = null;
            // Returning false leaves the tree-view with its default image; the safety icon is
            // delivered through TryGetIcon instead.
            return false;
        }

        /// <summary>
        /// Tries to get the node specific icon.
        /// </summary>
        /// <param name="inputData">The input data.</param>
        /// <param name="outputData">The output data.</param>
        /// <returns>
        ///   <c>true</c> if the node image could be delivered, else <c>false</c>.
        /// </returns>
        public bool TryGetIcon(IReadOnlyDictionary<string, object> inputData, out IReadOnlyDictionary<string, object> outputData)
        {
            // The indexer throws if the "nodeData" key is absent; a value that is not an
            // IBrowsable yields false.
            var nodeData = inputData["nodeData"] as IBrowsable;
            if (nodeData != null)
            {
                var dataNode = nodeData.GetService<IDataNode>();
                // Only safety-relevant nodes get the custom icon; all others fall through and keep
                // the default.
                if (NodeExtension.IsSafetyRelevantNode(dataNode))
                {
                    // Only the image resource (Item2) of the returned pair is passed on, under the
                    // "rowImageResource" key.
                    var imageResource = m_OpcUaSafetyIcon.GetImageResource(dataNode).Item2;
                    outputData = new Dictionary<string, object>
                    {
                        { "rowImageResource", imageResource }
                    };
                    return true;
                }
            }

            // The out value is null whenever false is returned.
            outputData = null;
            return false;
        }
    }
}
