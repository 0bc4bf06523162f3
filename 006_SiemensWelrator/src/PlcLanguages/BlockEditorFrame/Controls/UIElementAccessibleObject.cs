/*
 * Adapts a windowless UI element to the accessibility object model by reading name, description,
 * role, state, default action and children from the owner element. Bounds come from a replaceable
 * calculator, by default the one-pixel-inset screen rectangle. Hit testing and sibling navigation
 * follow the owner's child and parent element lists, and each result is the accessibility object
 * of the element found.
 */
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls.WindowlessFramework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
	public class UIElementAccessibleObject: AccessibleObject
	{
		private UIElement m_OwnerElement;

		internal UIElement OwnerElement
		{
			get => m_OwnerElement;
            set => m_OwnerElement = value;
        }

        public override string Name
		{
			get
			{
				// Falls back from AccessibleName to the element's Name. The setter writes only
				// AccessibleName, so a non-null value set there takes priority afterwards.
				if (OwnerElement.AccessibleName != null)
				{
					return OwnerElement.AccessibleName;
				}

				if (OwnerElement.Name != null)
				{
					return OwnerElement.Name;
				}

				return null;
			}

			set
			{
				OwnerElement.AccessibleName = value;
			}
		}

		public override Rectangle Bounds => BoundsCalculator.CalculateBoundsRectangle(OwnerElement);

		public override string Description
		{
			get
			{
				if (!string.IsNullOrEmpty(OwnerElement.AccessibleDescription))
				{
					return OwnerElement.AccessibleDescription;
				}

				// With no description set and one child, the result is
				// "PEUIElement;HasUIElement=True".
				var resultString = "PEUIElement";
				resultString += $";HasUIElement={(OwnerElement.ChildUIElements.Count > 0)}";
				return resultString;
			}
		}

		public override AccessibleRole Role
		{
			get { return m_OwnerElement.AccessibleRole; }
		}

		public override AccessibleStates State
		{
			get
			{
				var states = AccessibleStates.None;
				if (OwnerElement.CanFocus)
				{
					states |= AccessibleStates.Focusable;
				}
				if (OwnerElement.Focused)
				{
					states |= AccessibleStates.Focused;
				}
				if (!OwnerElement.Enabled)
				{
					states |= AccessibleStates.Unavailable;
				}
				if (AccessibilityUtility.GetOffScreenStateForUIElement(OwnerElement, Bounds))
				{
					states |= AccessibleStates.Offscreen;
				}

				// Special Treatment for invisible UI-Element or invisible Parents
				if (OwnerElement.Visible == false)
				{
					states |= AccessibleStates.Invisible;
				}
				else if (OwnerElement.Parent != null)
				{
					// Only the direct parent is checked, so an invisible grandparent does not mark
					// this element invisible.
					if (OwnerElement.Parent.Visible == false)
					{
						states |= AccessibleStates.Invisible;
					}
				}
				return states;
			}
		}

		/// <summary>
		/// Throws a NullReferenceException for an element without a parent.
		/// </summary>
		public override AccessibleObject Parent => OwnerElement.Parent.AccessibilityObject;

		public override AccessibleObject Navigate(AccessibleNavigation navdir)
		{
			return NavigateAccessibleObject(navdir);
		}

		/// <summary>
		/// Initialized before the constructor body runs, so Bounds works on any new instance.
		/// Replace it to change how screen bounds are computed.
		/// </summary>
		public ICalculateBounds BoundsCalculator { get; set; } = new CalculateBounds();

		public UIElementAccessibleObject(UIElement uiElt)
		{
			OwnerElement = uiElt;
		}
		
		public override int GetChildCount()
		{
			return OwnerElement.ChildUIElements.Count;
		}

		public override AccessibleObject GetChild(int index)
		{
			var uiElt = OwnerElement.ChildUIElements.GetItemAtIndex(index);
			return uiElt.AccessibilityObject;
		}

		public override AccessibleObject HitTest(int x, int y)
		{
			var allElements = OwnerElement.ChildUIElements;
			// Children are checked in list order, and the first whose bounds contain the point
			// wins. Elements without an accessibility object are skipped.
			foreach (UIElement uiElt in allElements)
			{
				if (uiElt.AccessibilityObject != null)
				{
					if (uiElt.AccessibilityObject.Bounds.Contains(x, y))
					{
						return uiElt.AccessibilityObject;
					}
				}
			}

			// Always calculate the AccessibleObject at last to increase performance.
			// Especially important for a very big number of Elements.
			if (Bounds.Contains(x, y))
			{
				// The element itself is returned only when visible by both its own flag and its
				// direct parent's, as State reports.
				if ((State & AccessibleStates.Invisible) == 0)
				{
					return this;
				}
			}

			return null;
		}

		public override string DefaultAction => OwnerElement.AccessibleDefaultActionDescription;

		private AccessibleObject NavigateAccessibleObject(AccessibleNavigation navdir)
		{
			var parent = OwnerElement.Parent;
			// The index is used only for Next and Previous. Every other direction, and a move past
			// either end, returns null.
			var index = parent.ChildUIElements.IndexOf(OwnerElement);


			switch (navdir)
			{
				// Forwards:
				case AccessibleNavigation.Next:
					{
						if (index < parent.ChildUIElements.Count - 1)
						{
							var uiElt = parent.ChildUIElements.GetItemAtIndex(index + 1);
							return uiElt.AccessibilityObject;
						}

						break;
					}
				// Backwards:
				case AccessibleNavigation.Previous:
					{
						if (index > 0)
						{
							var uiElt = parent.ChildUIElements.GetItemAtIndex(index - 1);
							return uiElt.AccessibilityObject;
						}

						break;
					}
			}

			return null;
		}
	}
}
