/*
 * Presents an EditTabControl to accessibility tools as a page tab list. Its children are built on
 * demand from the control's arrFrames list, one for each TabClass entry. Each child reads its
 * name, screen bounds and selected state live from the tab and the owning control, so nothing is
 * cached. A child's default action asks the control to switch to that tab by its key.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.EditTabControl
{
	/// <summary>
	/// The edit tab control for accessibility tools: a list of page tabs whose children are the
	/// tabs of the open editors (name, place on the screen, and which one is shown).
	/// </summary>
	public class EditTabControlAccessibleObject : Control.ControlAccessibleObject
	{
		private readonly EditTabControl owner;

		public EditTabControlAccessibleObject(EditTabControl owner)
			: base(owner)
		{
			this.owner = owner;
		}

		public override AccessibleRole Role
		{
			get { return AccessibleRole.PageTabList; }
		}

		public override int GetChildCount()
		{
			return this.owner.arrFrames.Count;
		}

		public override AccessibleObject GetChild(int index)
		{
			// An index outside arrFrames gives null instead of throwing.
			if (index < 0 || index >= this.owner.arrFrames.Count)
			{
				return null;
			}
			TabClass tab = this.owner.arrFrames[index] as TabClass;
			// A new child object is made on each call, so children are not kept between calls.
			return tab == null ? null : new TabAccessibleObject(this, tab);
		}

		/// <summary>One tab of the control.</summary>
		private sealed class TabAccessibleObject : AccessibleObject
		{
			private readonly EditTabControlAccessibleObject parent;
			private readonly TabClass tab;

			public TabAccessibleObject(EditTabControlAccessibleObject parent, TabClass tab)
			{
				this.parent = parent;
				this.tab = tab;
			}

			public override string Name
			{
				get { return this.tab.NameTab; }
				// Setting the name does nothing, because the name always comes from the tab.
				set { }
			}

			public override AccessibleRole Role
			{
				get { return AccessibleRole.PageTab; }
			}

			public override AccessibleObject Parent
			{
				get { return this.parent; }
			}

			public override Rectangle Bounds
			{
				// RectangleTab is converted from the owner's client coordinates to screen
				// coordinates.
				get { return this.parent.owner.RectangleToScreen(this.tab.RectangleTab); }
			}

			public override AccessibleStates State
			{
				get
				{
					AccessibleStates state = AccessibleStates.Selectable;
					// The tab whose key equals the control's VisibleTabID is reported as selected;
					// keys are compared as string values.
					if (this.tab.TabID == this.parent.owner.VisibleTabID)
					{
						state |= AccessibleStates.Selected;
					}
					return state;
				}
			}

			public override string DefaultAction
			{
				get { return "Switch"; }
			}

			public override void DoDefaultAction()
			{
				this.parent.owner.ActiveIndexByKey(this.tab.TabID);
			}
		}
	}
}
