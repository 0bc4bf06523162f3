using System.Drawing;
using System.ComponentModel;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.GraphX;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// A range of graphical list items.
	/// </summary>
	public class HmiImageRange : HmiTextImageRange, IPictureData
	{
		#region Constructors

		/// <summary>
		/// Creates a new instance of GraphicRange inside the <see cref="IDbAccess"/>/<see cref="HmiDatabase"/>.
		/// <para/>
		/// To be used by implementations of <see cref="IMgr"/>.Create().
		/// <para/>
		/// To be preferred when creating a <see cref="HmiObjectDescriptor"/> containing initializeData.
		/// </summary>
		public HmiImageRange()
		{
		}

		#endregion Constructors

		#region public properties

		/// <summary>
		/// Property to access the name of objects of this class.<br/>
		/// has to be declared static in <see cref="BaseHmiObject"/> inherited types.
		/// </summary>
		[Browsable(false)]
		[NotScan]
		public override string UserFriendlyName
		{
			get
			{
				// A new ResourceManager is built on every read; the null check never fails, so the
				// English fallback text is never returned.
				System.Resources.ResourceManager mgr = new System.Resources.ResourceManager(this.GetType());
				if (null != mgr)
				{
					return mgr.GetString("UserFriendlyName") + @" '" + this.RangeValue.ToString() + @"'";
				}
				else
				{
					return @"Image list entry with the value '" + this.RangeValue.ToString() + @"'";
				}
			}
		}

		/// <summary>
		/// Entry of the image list.
		/// </summary>
		[Category("GraphicList"), Description("Entry of the image list."),
		TypeConverterAttribute(typeof(HmiObjectHandleTypeConverter))]
		[Editor(typeof(UIImageBrowserEditor), typeof(System.Drawing.Design.UITypeEditor))]
		public override HmiObjectHandle EntryHandle
		{
			get
			{
				return base.EntryHandle;
			}

			set
			{
				base.EntryHandle = value;
			}
		}
		#endregion

		#region protected members
		/// <summary>
		/// Gets called only when the object is really deleted from the DB this means when the last <see cref="HmiDatabase"/> object is closed.<br/>
		/// To detect the real delete of an object override <see cref="HmiBaseObject.OnObjectDeleted"/>
		/// </summary>
		/// <param name="root">Is this the toplevel member of the hierarchical delete action</param>
		protected override void OnObjectDeleted(bool root)
		{
			// Deleting the entry releases the image's reference to the list's largest screen item,
			// keeping the image's reference counts balanced with OnObjectUnDeleted.
			IHmiImage image = this.EntryHandle.GetHmiBaseObject(Context) as IHmiImage;
			if (image != null)
			{
				IHmiScreenItem screenItem;
				((IPictureData)this).GetPictureSize(Parent, out screenItem);
				// Without a screen item there is no reference to remove, so the image is left
				// unchanged.
				if (screenItem != null)
				{
					image.RefObjectRemovedFromPictureArea((IHmiObject)screenItem);
				}
			}
			//now call the base
			base.OnObjectDeleted(root);
		}

		/// <summary>
		/// Gets called only when the object is undeleted from the DB this means after the last <see cref="HmiDatabase"/> object is closed.<br/>
		/// To detect the undelete of an object override <see cref="HmiBaseObject.OnObjectUnDeleted"/>
		/// </summary>
		/// <param name="root">Is this the toplevel member of the hierarchical undelete action</param>
		protected override void OnObjectUnDeleted(bool root)
		{
			//call base first
			base.OnObjectUnDeleted(root);
			//now adapt ref counters
			IHmiImage image = this.EntryHandle.GetHmiBaseObject(Context) as IHmiImage;
			// The undelete path mirrors OnObjectDeleted in reverse: the base runs first, then the
			// reference is added back for the same screen item.
			if (image != null)
			{
				IHmiScreenItem screenItem;
				((IPictureData)this).GetPictureSize(Parent, out screenItem);
				if (screenItem != null)
				{
					image.RefObjectAddedToPictureArea((IHmiObject)screenItem, Parent);
				}
			}
		}

		/// <summary>
		/// called when an property of this class changes the value. This property needs to be marked as HmiProperty (see <see cref="HmiPropertyAttribute"/>.
		/// </summary>
		/// <param name="propertyName">Name of modified property</param>
		/// <param name="oldValue">old value</param>
		protected override void OnObjectChanged(string propertyName, object oldValue)
		{
			// The base runs first so later steps see the new EntryHandle already stored.
			base.OnObjectChanged(propertyName, oldValue);
			//if we changed entryhandle 
			if (propertyName == @"EntryHandle")
			{
				//if this is the main property we made link or unlink the attached symbol
				HmiObjectHandle oldEntryHandle = (oldValue is HmiObjectHandle) ?
					(HmiObjectHandle)oldValue : HmiObjectHandle.Empty;

				// The old image must release its reference before the new one adds one; otherwise
				// the old image would keep counting this list's screen item.
				IHmiImage image = oldEntryHandle.GetHmiBaseObject(Context) as IHmiImage;
				if (image != null)
				{
					IHmiScreenItem screenItem;
					((IPictureData)this).GetPictureSize(Parent, out screenItem);
					if (screenItem != null)
					{
						image.RefObjectRemovedFromPictureArea((IHmiObject)screenItem);
					}
				}
				// The new entry registers with the same largest-size screen item, linking the new
				// image into that picture area.
				image = this.EntryHandle.GetHmiBaseObject(Context) as IHmiImage;
				if (image != null)
				{
					IHmiScreenItem screenItem;
					((IPictureData)this).GetPictureSize(Parent, out screenItem);
					if (screenItem != null)
					{
						image.RefObjectAddedToPictureArea((IHmiObject)screenItem, this.Parent);
					}
				}
				//Tell parent to manager dependent properties
				IHmiTextImageList listParent = this.ListParent;
				// The parent list is told after the references move, so it can recompute values
				// that depend on its entries.
				if (listParent != null)
				{
					listParent.OnEntryChanged();
				}
			}
		}

		#endregion

		#region IPictureData Members

		/// <summary>
		/// Get the picture size of the referenced image.
		/// </summary>
		/// <param name="imageOrImageList"> the picture handle that points to a image list or image</param>
		/// <returns>Maximum picture size of the parent list.</returns>
		Size IPictureData.GetPictureSize(HmiObjectHandle imageOrImageList, out IHmiScreenItem screenItem)
		{
			// Both outputs start empty, so a missing or non-list parent yields Size.Empty and a
			// null screen item.
			screenItem = null;
			Size maxArea = Size.Empty;
			// The passed handle is ignored; the size always comes from this range's own parent
			// list.
			HmiTextImageList parentObject = this.Parent.GetHmiBaseObject(Context) as HmiTextImageList;
			if (parentObject != null)
			{
				// The maximum size is taken over the whole parent list, so every entry of one list
				// reports the same size and screen item.
				screenItem = (IHmiScreenItem)parentObject.GetMaxPictureSizeScreenItem(parentObject.Handle, out maxArea);
			}

			return maxArea;
		}

		/// <summary>
		/// Get the transparent color value of the specified image list object.
		/// </summary>
		/// <param name="imageOrImageList">Handle of image list object.</param>
		/// <returns>Transparent color value.</returns>
		Color IPictureData.GetTransparentColor(HmiObjectHandle imageOrImageList)
		{
			// Image list entries always report white as transparent, whatever handle is passed.
			return Color.White;
		}

		/// <summary>
		/// Entries are never rotated and always show frame 0, whatever handle is passed.
		/// </summary>
		ImageRotation IPictureData.GetRotation(HmiObjectHandle imageOrImageList)
		{
			return ImageRotation.None;
		}

		int IPictureData.GetFrameIndex(HmiObjectHandle imageOrImageList)
		{
			return 0;
		}

		#endregion
	}
}
