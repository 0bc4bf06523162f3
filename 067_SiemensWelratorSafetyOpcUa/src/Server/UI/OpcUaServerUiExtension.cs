/*
 * Supplies the Safety property view for the OPC UA server UI. After attach it registers the server
 * service and nodeset access by type name. The view is built from those two resolved services on
 * first request and cached for later calls.
 */
using System.Windows.Forms;

using OpcUa.Itf.Interfaces.UI;

using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.Interface;
using INodesetAccess = global::Siemens.Welrator.OpcUa.Base.Types.INodesetAccess;

namespace Siemens.Welrator.Safety.OpcUa.Server.UI
{
	class OpcUaServerUiExtension : AbstractDlc, IOpcUaServerUiExtension
	{
		#region construction
		OpcUaServerUiExtension() { }
		#endregion

		#region properties
		IServerService ServerService { get { return Resolve<IServerService>(); } }
		/// <summary>
		/// Casts the resolved interface to the concrete NodesetAccess, so any other implementation
		/// throws InvalidCastException here.
		/// </summary>
		NodesetAccess NodesetAccess { get { return (NodesetAccess)Resolve<INodesetAccess>(); } }
		#endregion

		#region IOpcUaServerUiExtension Members
		/// <see cref="global::OpcUa.Itf.Interfaces.UI.IOpcUaServerUiExtension.PropertyView"/>
		public IOpcUaUiExtensionPropertyView PropertyView
		{ get { return m_PropertyView ?? (m_PropertyView = CreatePropertyView()); } }
		/// <summary>
		/// Stays null until PropertyView is first read, which should follow OnPostAttach because
		/// creation resolves both registered services.
		/// </summary>
		IOpcUaUiExtensionPropertyView m_PropertyView;
		#endregion

		#region AbstractPlugin overrides
		/// <see cref="AbstractPlugin.OnPostAttach"/>
		protected override void OnPostAttach()
		{
			// Implementations are named by type name strings rather than type references.
			Register<IServerService>("Siemens.Welrator.Safety.OpcUa.Server.ServerService");
			Register<INodesetAccess>("Siemens.Welrator.Safety.OpcUa.Base.NodesetAccess");
		}
		#endregion

		/// <summary>
		/// Creates property view for Safety plugin
		/// </summary>
		IOpcUaUiExtensionPropertyView CreatePropertyView()
		{
			var propertyView = new OpcUaServerUiExtensionPropertyView(NodesetAccess, ServerService);
			return propertyView;
		}
	}
}
