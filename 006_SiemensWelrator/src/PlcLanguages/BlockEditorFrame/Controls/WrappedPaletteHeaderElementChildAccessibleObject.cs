using System;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls
{
	/// <summary>
	/// An AccessibleObject type that wraps another existing AccessibleObject instance
	/// in order to provide the Navigate method, since the actual control content objects
	/// are not instances of <see cref="System.Windows.Forms.AccessibleObject"/>.
	/// </summary>
	/// <remarks>
	/// This class provides delegation functionality for properties and methods,
	/// excluding Navigate. 
	/// </remarks>
	internal class WrappedPaletteHeaderElementChildAccessibleObject : PaletteHeaderElementChildAccessibleObject
	{
		/// <summary>
		/// Every member except Navigate and Parent is passed on to this object, so reads reflect
		/// its current state.
		/// </summary>
		private readonly AccessibleObject m_WrappedAccessibleObject;

		public WrappedPaletteHeaderElementChildAccessibleObject(
			AccessibleObject wrappedAccessibleObject,
			PaletteHeaderElement paletteHeaderElement, int index) : base(paletteHeaderElement, index)
		{
			if (wrappedAccessibleObject == null)
			{
				throw new ArgumentNullException(nameof(wrappedAccessibleObject));
			}

			m_WrappedAccessibleObject = wrappedAccessibleObject;
		}

		#region Overridden methods and properties

		public override Rectangle Bounds
		{
			get { return m_WrappedAccessibleObject.Bounds; }
		}

		public override string DefaultAction
		{
			get { return m_WrappedAccessibleObject.DefaultAction; }
		}

		public override string Description
		{
			get { return m_WrappedAccessibleObject.Description; }
		}

		public override string Help
		{
			get { return m_WrappedAccessibleObject.Help; }
		}

		public override string KeyboardShortcut
		{
			get { return m_WrappedAccessibleObject.KeyboardShortcut; }
		}

		public override string Name
		{
			get { return m_WrappedAccessibleObject.Name; }
			set { m_WrappedAccessibleObject.Name = value; }
		}

		public override AccessibleRole Role
		{
			get { return m_WrappedAccessibleObject.Role; }
		}

		public override AccessibleStates State
		{
			// State, including focus and visibility, comes from the wrapped object and not from
			// the header.
			get { return m_WrappedAccessibleObject.State; }
		}

		public override string Value
		{
			get { return m_WrappedAccessibleObject.Value; }
			set { m_WrappedAccessibleObject.Value = value; }
		}

		/// <summary>
		/// Children of the wrapped object are reported directly, so their Parent is not this
		/// wrapper.
		/// </summary>
		public override int GetChildCount()
		{
			return m_WrappedAccessibleObject.GetChildCount();
		}

		public override AccessibleObject GetChild(int index)
		{
			return m_WrappedAccessibleObject.GetChild(index);
		}

		#endregion
	}
}
