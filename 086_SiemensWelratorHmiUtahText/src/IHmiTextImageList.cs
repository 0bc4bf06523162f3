using System.Collections;
using System.Xml;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	/// <summary>
	/// interface for TextImageList objects (UnipictureLists and TextLists).
	/// </summary>
	public interface IHmiTextImageList : ISize
	{
		// this method returns the type of list which can take the following values
		// TextList
		// ImageList
		ListType ListType { get;}
		/// <summary>
		/// Chooses how entry values are interpreted: None is -1, Decimal 0, Binary 1, Bit 2.
		/// </summary>
		ListRange ListRange { get; set;}

		/// <summary>
		/// Free text stored with the list; it is not one of the list entries.
		/// </summary>
		string Comment					{ get; set;}

		/// <summary>
		/// Read-Getmethod to retrieve a collection-object which contains the IHmiTextImageRange-Objects.
		/// </summary>
		System.Collections.IList ListEntries  { get;}

		// Method to retrieve the number of list entries for textlist or unipicturelist. 
		// Has to be implemented in derived classes.
		int EntriesCount	{ get;}

		// Property to retrieve the "owner" of the TextImageList. This is normally the 
		// PictureItem or the DataItem which owns this list.
		IHmiObject	DisplayedObject {get;}

		// These methods are used for adding new list items which contain 
		// a Text or Bitmap.
		IHmiTextImageRange	AddRange(RangeTypeId rangeType, int from, int to, HmiObjectHandle entryHandle);

		/// <summary>
		/// Method to add a text range
		/// </summary>
		/// <param name="rangeType">Effectiv, tag, ...</param>
		/// <param name="from">From value</param>
		/// <param name="to">To value</param>
		/// <param name="text">referenced text object for text of selectionview and range handling</param>
		/// <returns></returns>
		IHmiTextImageRange	AddTextRange(RangeTypeId rangeType, int from, int to, string text);

		/// <summary>
		/// Method to add a image range
		/// </summary>
		/// <param name="rangeType">Effectiv, tag, ...</param>
		/// <param name="from">From value</param>
		/// <param name="to">To value</param>
		/// <param name="imageHandle">handle to image for selectionview and range handling</param>
		/// <returns></returns>
		IHmiTextImageRange	AddImageRange(RangeTypeId rangeType, int from, int to, HmiObjectHandle imageHandle);

		/// <summary>
		/// Delete all the list entries of textlist or uniplictureList
		/// </summary>
		void Clear();


		/// <summary>
		/// Method to write the TextImageList objects entries into a xmltextwriter.
		/// </summary>
		/// <param name="xmlTextWriter">	The xmltextwriter to write the TextImageList objects entries in. </param>
		/// <param name="imagePath">		The path where the images are stored if there are any.</param>
		void WriteXml(XmlTextWriter xmlTextWriter, string imagePath);

		/// <summary>
		/// TimageList or TextList entry was changed,
		/// 
		/// reevaluate entry count
		/// </summary>
		void OnEntryChanged();

		/// <summary>
		/// The following methods will be called for the case the list was added to a picture area
		/// where an unipicture or text sticks to.
		/// The image or textList will hand over this message to the TextList or ImageList to get notice about 
		/// SizeChanged of picture area. This way reevaluation of entries can be performed. 
		/// </summary>
		/// <param name="screenItem"></param>
		/// <param name="imageOrImageList"></param>
		void RefObjectAddedToPictureArea(IHmiObject screenItem, HmiObjectHandle imageOrImageList);

		/// <summary>
		/// Counterpart of RefObjectAddedToPictureArea; once removed, the list no longer follows
		/// size changes of that picture area.
		/// </summary>
		void RefObjectRemovedFromPictureArea(IHmiObject screenItem);

		/// <summary>
		/// Lets the list reevaluate its entries when the picture area the referenced image or list
		/// sticks to changes size.
		/// </summary>
		void RefObjectPictureAreaSizeChanged(IHmiObject screenItem, HmiObjectHandle imageOrImageList);
	}
}
