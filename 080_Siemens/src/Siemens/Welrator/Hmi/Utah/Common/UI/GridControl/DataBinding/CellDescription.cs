using System;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding
{
	/// <summary>
	/// What a grid cell shows: the member it is bound to, its combo box choices and whether it
	/// may be edited. Derived cells watch their object and report changes.
	/// </summary>
	public class CellDescription : IDisposable
	{
		[Flags]
		public enum CellRestrictions
		{
			None = 0,
			Editable = 0,
			ReadOnly = 1,
			RestrictionReadOnly = ReadOnly,
			ForceNotEditable = 2,
			Invalid = 4,
			CellInvalid = Invalid,
			Inactive = 8,
			NotEnabled = 16,
			ValueImmutable = 32
		}

		protected CellRestrictions cellRestriction;
		protected bool eventAttached;
		protected bool eventsExists;
		private ObjectAttribute content;
		private ItemHashtable itemHash;

		public CellDescription(ObjectAttribute content)
			: this(content, null)
		{
		}

		public CellDescription(ObjectAttribute content, ItemHashtable itemHash)
		{
			this.content = content;
			this.itemHash = itemHash;
			this.AttachEvent();
		}

		public event AttributeChangeCallback OnCellDescriptionChange;

		public ObjectAttribute Content
		{
			get { return this.content; }
			set
			{
				this.DetachEvent();
				this.content = value;
				this.AttachEvent();
			}
		}

		public ItemHashtable ItemHash
		{
			get { return this.itemHash; }
			set { this.itemHash = value; }
		}

		public virtual CellRestrictions CellRestriction
		{
			get { return this.cellRestriction; }
			set { this.cellRestriction = value; }
		}

		/// <summary>Starts watching the bound object; the base cell watches nothing.</summary>
		protected virtual void AttachEvent()
		{
		}

		protected virtual void DetachEvent()
		{
		}

		protected virtual void OnCellDescriptionChanged(AttributeChangeEventArgs args)
		{
			this.OnCellDescriptionChange?.Invoke(args);
		}

		public virtual void Dispose()
		{
			this.DetachEvent();
		}
	}
}
