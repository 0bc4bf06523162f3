/*
 * Base for accessible parts of a palette header that have no element of their own. They report the
 * header's accessibility object as parent and move between siblings by asking it for the child at
 * their own index plus or minus one.
 */
using System;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
	/// <summary>
	/// Base class for subparts of a PaletteHeaderElement.
	/// </summary>
	internal abstract class PaletteHeaderElementChildAccessibleObject : UIElementAccessibleObject
	{
		private readonly PaletteHeaderElement m_PaletteHeaderElement;
		private readonly int m_Index;

		/// <summary>
		/// The index must match this object's position in the parent's child list, or Next and
		/// Previous land on the wrong sibling.
		/// </summary>
		protected PaletteHeaderElementChildAccessibleObject(PaletteHeaderElement paletteHeaderElement, int index)
			: base(paletteHeaderElement)
		{
			if (paletteHeaderElement == null)
			{
				throw new ArgumentNullException(nameof(paletteHeaderElement));
			}

			m_PaletteHeaderElement = paletteHeaderElement;
			m_Index = index;
		}

		protected PaletteHeaderElement PaletteHeaderElement
		{
			get { return m_PaletteHeaderElement; }
		}

		public sealed override AccessibleObject Navigate(AccessibleNavigation navdir)
		{
			// PaletteHeaderElementChildAccessibleObject navigation uses its local index 
			// in the PaletteHeaderElement's AccessibilityObject instance.

			switch (navdir)
			{
				// Cannot fetch first and last child of non-container
				case AccessibleNavigation.FirstChild:
				case AccessibleNavigation.LastChild:
					return null;
				case AccessibleNavigation.Next:
					// Out-of-range indexes at either end are passed on unchanged, so the result
					// there depends on the parent's GetChild.
					return PaletteHeaderElement.AccessibilityObject.GetChild(m_Index + 1);
				case AccessibleNavigation.Previous:
					return PaletteHeaderElement.AccessibilityObject.GetChild(m_Index - 1);
				default:
					return null;
			}
		}

		public sealed override AccessibleObject Parent
		{
			get
			{
				return PaletteHeaderElement.AccessibilityObject;
			}
		}
	}
}
