using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.Controls;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
	/// <summary>
	/// A resource that wraps a toolbar button.
	/// </summary>
	public class ToolBarButtonResource : Resource, IToolBarButtonResource
	{
		private System.Type snapinType;
		private object propertyValue;

		protected ToolBarButton toolBarButton;

		#region construction
		/// <summary>
		/// Simple resource constructor for adding a resource with no
		/// actions associated with it.
		/// </summary>
		public ToolBarButtonResource(
			string id,					// The resource id
			ResourceType resType)		// The type of resource	(menu, toolbar...)
			: base(
			id,
			resType,
			null,
			string.Empty,
			true,
			null,
			null,
			null)
		{}

		/// <summary>
		/// Simple resource constructor with a description file.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="resType"></param>
		/// <param name="descFile"></param>
		public ToolBarButtonResource(
			string id,					// The resource id
			ResourceType resType,		// The type of resource	(menu, toolbar...)
			string descFile)
			: base(
			id,
			resType,
			descFile,
			string.Empty,
			true,
			null,
			null,
			null)
		{}

		/// <summary>
		/// create a menu item resource to add to the toolbar
		/// </summary>
		/// <param name="id"></param>
		/// <param name="resType"></param>
		/// <param name="descFile"></param>
		/// <param name="text"></param>
		/// <param name="enabled"></param>
		/// <param name="containedResource"></param>
		/// <param name="commandContext"></param>
		/// <param name="commandArgs"></param>
		public ToolBarButtonResource(
			string id, 
			ResourceType resType,
			string descFile,
			string text,
			bool enabled,
			object containedResource,
			IContext commandContext,
			CommandArgs commandArgs)
			: base(
			id,
			resType,
			descFile,
			text,
			enabled,
			(ToolBarButton)((ToolBar)containedResource).Buttons[0],
			commandContext,
			commandArgs)
		{
			// toolBarButton stays null until ConnectToolBarButton runs. Until then, Text, Enabled,
			// Visible, Icon and ToolTipText all throw.
			toolBarButton = null;
		}

		#endregion construction

		/// <summary>
		/// Release the resources that have been created for this object
		/// </summary>
		/// 
		public override void Release()
		{}

		public override System.Type SnapInType
		{
			get { return snapinType; }
			set { snapinType = value; }
		}

		#region properties
		/// <summary>
		/// the text associated with this toolbar
		/// </summary>
		public override string Text
		{
			get 
			{ 
				// The local text and enabled fields are refreshed from the button on every read,
				// so the button is the source of truth.
				text = toolBarButton.Text;
				return text;
			}
			set 
			{ 
				text = value;
				toolBarButton.Text = text;
			}
		}

		/// <summary>
		/// set the enabled state of this resource (menu or toolbar)
		/// </summary>
		public override bool Enabled
		{
			get 
			{ 
				enabled = toolBarButton.Enabled;
				return enabled;
			}
			set 
			{ 
				enabled = value;
				toolBarButton.Enabled = enabled;
			}
		}

		/// <summary>
		/// Set the Checked state of this resource (menu or toolbar)
		/// </summary>
		public bool Checked
		{
			// Checked always reads true, and values assigned to it are discarded.
			get { return true; }
			set
			{
				// does nothing
			}
		}
		/// <summary>
		/// set the Visible state of this resource (menu or toolbar)
		/// </summary>
		public bool Visible
		{
			get { return toolBarButton.Visible; }
			set 
			{
				toolBarButton.Visible = value;
			}
		}

		/// <summary>
		/// set the stuff that is common to menu and toolbar
		/// </summary>
		public void ConnectToolBarButton()
		{

			if (CommandContext != null)
			{
				CommandRouter = CommandContext.GetService(typeof(ICommandRouter)) as ICommandRouter;
			}
			// The button is taken from the wrapped resource, which the full constructor sets to
			// the first button of the toolbar. This is null when the resource is not a
			// ToolBarButton.
			toolBarButton = resource as ToolBarButton;
		}

		/// <summary>
		/// get the icon for this toolbar
		/// </summary>
		public object Icon
		{
			get
			{
				return toolBarButton.Icon;
			}
			set
			{
				toolBarButton.Icon = value;
			}
		}

		/// <summary>
		/// set the property value on this toolbar button
		/// </summary>
		public object PropertyValue
		{
			get { return propertyValue; }
			set { propertyValue = value; }
		}

		/// <summary>
		/// the ToolTip text for this toolbar button
		/// </summary>
		public string ToolTipText
		{
			get 
			{
				return toolBarButton.ToolTipText; 
			}
			set 
			{
				toolBarButton.ToolTipText = value;
			}
		}
		#endregion properties
	
		/// <summary>
		/// get the tool tip text that was saved in the resource file
		/// on first installation.
		/// </summary>
		public string StoredToolTipText
		{
			get
			{
				// This always returns an empty string.
				return string.Empty;
			}
		}
	}
}
