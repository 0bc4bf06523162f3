/*
 * Presents a palette header as a title bar whose accessible children are rebuilt on every query: a
 * caption part, an optional status icon, an optional arrow, then each child element's
 * accessibility object wrapped with its position. Each part gets the next index in that order, and
 * its Navigate later hands that index back to GetChild here. Name is fixed, and Value is the
 * caption.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls.WindowlessFramework;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
	internal class PaletteHeaderElementAccessibleObject : UIElementAccessibleObject
	{
		private readonly PaletteHeaderElement m_PaletteHeader;

		public PaletteHeaderElementAccessibleObject(PaletteHeaderElement paletteHeader) : base(paletteHeader)
		{
			if (paletteHeader == null)
			{
				throw new ArgumentNullException(nameof(paletteHeader));
			}

			m_PaletteHeader = paletteHeader;
		}

		public override string Name
		{
			get => "HeaderControl";
			set => base.Name = value;
		}

		public override AccessibleRole Role => AccessibleRole.TitleBar;

		public override string Value
		{
			get => m_PaletteHeader.Caption;
			set => base.Value = value;
		}

		public override string Description => "HasUIElement=" + (m_PaletteHeader.ChildUIElements.Count > 0);

		public override AccessibleObject GetChild(int index)
		{
			return CreateChildren().ElementAtOrDefault(index);
		}

		public override AccessibleObject HitTest(int x, int y)
		{
			// Children are searched in creation order, so the first match wins where bounds
			// overlap, unlike the palette element's last-to-first search.
			var childAccessibleObject = CreateChildren().FirstOrDefault(c => c.Bounds.Contains(x, y));
			if (childAccessibleObject == null)
			{
				if (Bounds.Contains(x, y))
				{
					childAccessibleObject = this;
				}
				else
				{
					return null;
				}
			}
			return childAccessibleObject;
		}

		public override int GetChildCount()
		{
			return CreateChildren().Count();
		}

		private IEnumerable<AccessibleObject> CreateChildren()
		{
			// The header's parent must be a PaletteElement, or the cast throws once enumeration
			// starts.
			var paletteElement = (PaletteElement) m_PaletteHeader.Parent;
			// Create wrapped child accessible objects linking 
			// to PaletteHeaderElementChildAccessibleObject which
			// provide navigation service to parent
			var index = 0;
			yield return new CaptionElementAccessibleObject(m_PaletteHeader, index++);
			if (paletteElement.AccessibleStatusIcon != null)
			{
				yield return new StatusIconElementAccessibleObject(m_PaletteHeader, index++);
			}
			if (paletteElement.Collapsible)
			{
				yield return new ArrowElementAccessibleObject(m_PaletteHeader, index++);
			}

			// The index counter continues from the fixed parts. For example, if caption, icon and
			// arrow take 0 to 2, the first wrapped child gets 3. Children without an accessibility
			// object are filtered out before Select and take no index.
			var wrappedAccessibleObjects = ((IEnumerable<UIElement>) m_PaletteHeader.ChildUIElements)
				.Select(child => child.AccessibilityObject)
				.Where(childAccessibleObject => childAccessibleObject != null)
				.Select(childAccessibleObject =>
					new WrappedPaletteHeaderElementChildAccessibleObject(childAccessibleObject, m_PaletteHeader,
						index++));

			foreach (var wrappedAccessibleObject in wrappedAccessibleObjects)
			{
				yield return wrappedAccessibleObject;
			}
		}
	}
}
