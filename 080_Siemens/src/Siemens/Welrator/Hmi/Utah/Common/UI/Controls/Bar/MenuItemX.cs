using System;
using System.Drawing;
using DevExpress.XtraBars;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar
{
	/// <summary>
	/// A menu entry of the bars and context menus, made by the menu generators from the menu
	/// descriptions. Once connected to a context, a click routes its command (CommandID with
	/// MenuItemArgs) through that context's command router, and UpdateUI routes
	/// "CommandID.UpdateCommandUI", whose target sets the entry's Enabled and Checked state.
	/// </summary>
	public class MenuItemX : BarButtonItem, IMenuItemResource, IToolBarButtonResource
	{
		private readonly IResourceGenerator generator;
		private object icon;
		private string storedToolTipText;
		private string storedText;

		public MenuItemX()
		{
			this.Position = -1;
			this.ItemClick += this.OnItemClick;
		}

		public MenuItemX(IResourceGenerator generator)
			: this()
		{
			this.generator = generator;
		}

		public event EventHandler Click;

		/// <summary>The internal name; the generators set it as Name.</summary>
		public string ID
		{
			get { return this.Name; }
			set { this.Name = value; }
		}

		public new string InternalName
		{
			get { return this.Name; }
			set { this.Name = value; }
		}

		public ResourceType Type
		{
			get { return ResourceType.MenuItem; }
		}

		/// <summary>The caption; the first one set is kept as the stored text.</summary>
		public string Text
		{
			get { return this.Caption; }
			set
			{
				if (this.storedText == null)
				{
					this.storedText = value;
				}
				this.Caption = value;
			}
		}

		public string StoredText
		{
			get { return this.storedText ?? this.Caption; }
		}

		public Type SnapInType { get; set; }

		public string SnapInTypeName
		{
			get { return this.SnapInType?.FullName ?? string.Empty; }
		}

		public string CommandID { get; set; }

		public object MenuItemArgs { get; set; }

		public string ParentInternalName { get; set; }

		public string Category { get; set; }

		/// <summary>The place among its siblings; -1 appends it.</summary>
		public int Position { get; set; }

		public bool BeginGroup { get; set; }

		public string Style { get; set; }

		public bool MostRecentlyUsed { get; set; }

		/// <summary>The control that drops down under the entry (for a drop-down command).</summary>
		public object DropDownControl { get; set; }

		public object PropertyValue { get; set; }

		public bool Checked
		{
			get { return this.Down; }
			set { this.Down = value; }
		}

		public bool Visible
		{
			get { return this.Visibility != BarItemVisibility.Never; }
			set { this.Visibility = value ? BarItemVisibility.Always : BarItemVisibility.Never; }
		}

		/// <summary>The icon; an Icon or Image also becomes the entry's glyph.</summary>
		public object Icon
		{
			get { return this.icon; }
			set
			{
				this.icon = value;
				if (value is System.Drawing.Icon systemIcon)
				{
					this.Glyph = systemIcon.ToBitmap();
				}
				else if (value is Image image)
				{
					this.Glyph = image;
				}
			}
		}

		/// <summary>The tool tip; the first one set is kept as the stored tool tip.</summary>
		public string ToolTipText
		{
			get { return this.Hint; }
			set
			{
				if (this.storedToolTipText == null)
				{
					this.storedToolTipText = value;
				}
				this.Hint = value;
			}
		}

		public string StoredToolTipText
		{
			get { return this.storedToolTipText; }
		}

		/// <summary>The context whose command router gets the entry's commands.</summary>
		public IContext CommandContext { get; private set; }

		public void ConnectMenuItem(IContext commandContext)
		{
			this.CommandContext = commandContext;
		}

		public void UpdateUI()
		{
			DispatchCommand(this, this.CommandContext, this.CommandID, ".UpdateCommandUI", null);
		}

		/// <summary>Called as its context menu pops up: the entry's state is brought up to date.</summary>
		public void OnContextPopup()
		{
			this.UpdateUI();
		}

		public void Release()
		{
			this.generator?.Remove(this);
		}

		private void OnItemClick(object sender, ItemClickEventArgs e)
		{
			this.Click?.Invoke(this, EventArgs.Empty);
			DispatchCommand(this, this.CommandContext, this.CommandID, string.Empty, this.MenuItemArgs);
		}

		/// <summary>Routes the command of an entry; nothing where the entry has no context or command.</summary>
		internal static bool DispatchCommand(IResource sender, IContext context, string commandID, string suffix, object arguments)
		{
			if (context == null || string.IsNullOrEmpty(commandID))
			{
				return false;
			}
			ICommandRouter router = context.GetService(typeof(ICommandRouter)) as ICommandRouter;
			return router != null && router.DispatchCommand(sender, new CommandArgs(commandID + suffix, arguments));
		}
	}
}
