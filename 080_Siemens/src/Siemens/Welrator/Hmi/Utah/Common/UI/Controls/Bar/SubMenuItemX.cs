using System;
using DevExpress.XtraBars;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework.Resources;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls.Bar
{
	/// <summary>
	/// A menu entry that opens a submenu of further entries. Connected to a context like MenuItemX,
	/// it routes its own command's UpdateCommandUI and brings the state of the entries in it up to date.
	/// </summary>
	public class SubMenuItemX : BarSubItem, IMenuItemResource
	{
		private readonly IResourceGenerator generator;
		private string storedText;
		private object icon;

		public SubMenuItemX()
		{
			this.Position = -1;
			this.ItemClick += (sender, e) => this.Click?.Invoke(this, EventArgs.Empty);
		}

		public SubMenuItemX(IResourceGenerator generator)
			: this()
		{
			this.generator = generator;
		}

		public event EventHandler Click;

		/// <summary>The internal name; the generators set it as Name.</summary>
		public string ID
		{
			get { return this.Name; }
		}

		public new string InternalName
		{
			get { return this.Name; }
			set { this.Name = value; }
		}

		public ResourceType Type
		{
			get { return ResourceType.Menu; }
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
				else if (value is System.Drawing.Image image)
				{
					this.Glyph = image;
				}
			}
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

		public bool Checked { get; set; }

		public bool Visible
		{
			get { return this.Visibility != BarItemVisibility.Never; }
			set { this.Visibility = value ? BarItemVisibility.Always : BarItemVisibility.Never; }
		}

		public IContext CommandContext { get; private set; }

		public void ConnectMenuItem(IContext commandContext)
		{
			this.CommandContext = commandContext;
		}

		public void UpdateUI()
		{
			MenuItemX.DispatchCommand(this, this.CommandContext, this.CommandID, ".UpdateCommandUI", null);
			foreach (BarItemLink link in this.ItemLinks)
			{
				if (link.Item is MenuItemX item)
				{
					item.UpdateUI();
				}
				else if (link.Item is SubMenuItemX subMenu)
				{
					subMenu.UpdateUI();
				}
			}
		}

		public void OnContextPopup()
		{
			this.UpdateUI();
		}

		public void Release()
		{
			this.generator?.Remove(this);
		}
	}
}
