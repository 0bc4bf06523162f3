/*
 * Exposes a palette element to accessibility clients as a grouping. It reports error and collapse
 * state through its states, builds a descriptive string when no description is set, and hit-tests
 * its children from last to first before falling back to its own bounds.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls.WindowlessFramework;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls.Internal;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
	public class PaletteElementAccessibleObject: UIElementAccessibleObject
	{
		private readonly PaletteElement m_PaletteElement;

		public PaletteElementAccessibleObject(PaletteElement paletteElement): base (paletteElement)
		{
			if (paletteElement == null)
			{
				throw new ArgumentNullException(nameof(paletteElement));

			}
			m_PaletteElement = paletteElement;
		}

		public override AccessibleRole Role
		{
			get
			{
				return AccessibleRole.Grouping;
			}
		}

		public override AccessibleStates State
		{
			get
			{
				// Focus flags from the base are removed, so the grouping never reports itself as
				// focusable or focused. Exactly one of AlertHigh or AlertLow, and one of Collapsed
				// or Expanded, is always added.
				AccessibleStates states = base.State & ~AccessibleStates.Focused & ~AccessibleStates.Focusable;
				if (m_PaletteElement.AccessibilityHasError)
				{
					states |= AccessibleStates.AlertHigh;
				}
				else
				{
					states |= AccessibleStates.AlertLow;
				}

				if (m_PaletteElement.Collapsed)
				{
					states |= AccessibleStates.Collapsed;
				}
				else
				{
					states |= AccessibleStates.Expanded;
				}

				return states;
			}
		}

		public override string Description
		{
			get
			{
				if (!string.IsNullOrEmpty(m_PaletteElement.AccessibleDescription))
				{
					return m_PaletteElement.AccessibleDescription;
				}
				var resultString = "PEPalette";
				if (m_PaletteElement.Collapsible)
				{
					resultString += ";Collapsible";
				}
				// For a collapsible element with one child, the result is
				// "PEPalette;Collapsible;HasUIElement=True".
				resultString += $";HasUIElement={(m_PaletteElement.ChildUIElements.Count > 0)}";
				return resultString;
			}
		}

		public override AccessibleObject HitTest(int x, int y)
		{
			// If some child controls overlap, the one on top (last) has priority.
			for (int i = m_PaletteElement.ChildUIElements.Count - 1; i >= 0; i--)
			{
				if (m_PaletteElement.ChildUIElements.GetItemAtIndex(i).AccessibilityObject.Bounds.Contains(x, y))
				{
					return m_PaletteElement.ChildUIElements.GetItemAtIndex(i).AccessibilityObject;
				}
			}

			// Return itself if found by bounds check
			if (Bounds.Contains(x, y))
			{
				// Returns null when the point lies outside both the children and the element.
				return this;
			}

			return null;
		}
	}
}
