using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.DataModelExtension;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders
{
  /// <summary>
  /// The serializer for the IFR-Model is based on hashes. Hashes will not change, when the order of elements in a collection changes (but the
  /// hashes are still different when the indexes are different because of different query-pathes). To support the right order, the elements are wrapped
  /// into a special element to support the index.
  /// </summary>
  /// <remarks>
  /// The order in comments doesn't have a real impact, so we use the xml-attribute "Index" to set an index-value. During deserialization all comments are
  /// sorted with their index. Comments without such an attribute would fail.
  /// </remarks>
  internal static class FixedIndexCollectionCoreTextSerializer
  {
    /// <summary>
    /// Builds one "CoreTextEntries" element holding a category block followed by one CoreText
    /// element per entry, each tagged with its collection index. Returns null when nothing would be
    /// written, so callers can skip the entry.
    /// </summary>
    internal static XElement SerializeToXElement(IEnumerable<KeyValuePair<ICoreText, int>> coreTextList, IList<CultureInfo> culturesToSerialize, string relationId = null)
    {
      if ( coreTextList == null )
        throw new System.ArgumentNullException( "coreTextList" );

      if ( culturesToSerialize == null )
        throw new System.ArgumentNullException( "culturesToSerialize" );

      XElement rootElement = new XElement( XName.Get( "CoreTextEntries" ) );
      if ( !string.IsNullOrEmpty( relationId ) )
      {
        rootElement.Add( new XAttribute( XName.Get( "relationId" ), relationId ) );
      }

      // coreTextList is enumerated twice, once here for the categories and again in the loop
      // below, so it must yield the same sequence both times.
      CoreTextCategoriesStore relatedCoreTextCategoriesData = new CoreTextCategoriesStore( coreTextList.Select( c => c.Key.Category ) );

      XElement serializedCoreTextCategories = relatedCoreTextCategoriesData.GetDataObject();

      // A null category block means there is nothing to store, and the method returns before any
      // text is serialized.
      if ( serializedCoreTextCategories == null )
      {
        //no need to seriliaze empty comments
        return null;
      }

      foreach ( var coreTextWithIndex in coreTextList )
      {
        // The shared category store lets each text refer to its category instead of repeating it.
        XElement serializedCoreText = new CoreTextSerializer( coreTextWithIndex.Key ).CreateXElement( culturesToSerialize, relatedCoreTextCategoriesData );
        if ( serializedCoreText != null )
        {
          //store an XAttribute with an index-value:
          serializedCoreText.Add( new XAttribute( XName.Get( "index" ), coreTextWithIndex.Value ) );

          rootElement.Add( serializedCoreText );
        }
      }

      //add the core-categories to the front, because when deserializing the date, the categories must exist BEFORE the core-texts.
      if ( serializedCoreTextCategories != null && rootElement.HasElements )
      {
        // AddFirst places the categories ahead of the texts. Deserialize needs the categories
        // before it can rebuild any text, and it builds the store before walking the CoreText
        // elements.
        rootElement.AddFirst( serializedCoreTextCategories );
      }

      //don't store "empty" container
      return !rootElement.HasElements ? null : rootElement;
    }

    /// <summary>
    /// Rebuilds the texts into collectionToAddEntry at their stored indexes. CoreText elements
    /// without an "index" attribute are deserialized but never inserted.
    /// </summary>
    public static void Deserialize(XElement serializedElementContainer, ICoreObject coreParent, ICoreObjectCollection collectionToAddEntry )
    {
      if ( serializedElementContainer == null )
        throw new System.ArgumentNullException( "serializedElementContainer" );
      if ( serializedElementContainer.Name != "CoreTextEntries" )
        throw new System.ArgumentException( "The element is not as expected!", "serializedElementContainer" );

      if ( coreParent == null )
        throw new System.ArgumentNullException( "coreParent" );

      if ( collectionToAddEntry == null )
        throw new System.ArgumentNullException( "collectionToAddEntry" );


      XElement serializedCategoryManager = serializedElementContainer.Element( "CoreCategories" );

      // Without a "CoreCategories" element the deserializer gets a null store.
      CoreTextCategoriesStore categoryStore = serializedCategoryManager == null ? null : new CoreTextCategoriesStore( serializedCategoryManager, coreParent.Context );
      CoreTextDeserializer deserializer = new CoreTextDeserializer( coreParent, categoryStore );

      foreach ( XElement serializedRelCoreText in serializedElementContainer.Elements( XName.Get( "CoreText" ) ) )
      {
        ICoreText coreText = deserializer.Deserialize( serializedRelCoreText );

        XAttribute indexAttribute = serializedRelCoreText.Attribute( XName.Get( "index" ) );
        if ( indexAttribute != null )
        {
          int desiredIndexInCollection = default( int );
          // A non-numeric index aborts the whole restore instead of skipping the element.
          if ( !int.TryParse( indexAttribute.Value, out desiredIndexInCollection ) )
          {
            throw new SerializationException( "Could not parse the index of the element" );
          }

          //elements are not setable on all objects, the following code will insert the comment with the right index
          InsertCoreTextAtSpecificIndex( collectionToAddEntry, coreText, desiredIndexInCollection );
        }
      }
    }

    /// <summary>
    /// Puts coreText at desiredIndexInCollection in a collection that only grows through Add. When
    /// the collection already holds more entries than the index, the slot is overwritten directly.
    /// </summary>
    private static void InsertCoreTextAtSpecificIndex(ICoreObjectCollection collectionToAddEntry, ICoreText coreText, int desiredIndexInCollection )
    {

      // Example: with Count 2 and a desired index of 5, the branch below adds and removes until
      // Add returns 5, then sets slot 5.
      int currentIndex = collectionToAddEntry.Count;

      if ( currentIndex > desiredIndexInCollection )
      {
        collectionToAddEntry[ desiredIndexInCollection ] = coreText;
        return;
      }
      else
      {
        int addIndex = collectionToAddEntry.Add( coreText );
        if ( addIndex == desiredIndexInCollection )
        {
          return;
        }
        else
        {
          //remove the entry because otherwise removing null-entries doesn't work.
          collectionToAddEntry.RemoveAt( addIndex );

          //collection management of the corelobject is "bad" it expects null and is strange with it's indexes.
          //we fill upt with null till we reach the desired index. The obsolete null entries will be removed by corelobject!

          if ( addIndex < desiredIndexInCollection )
          {
            //our index is too small
            while ( addIndex != desiredIndexInCollection )
            {
              // Each Add followed by RemoveAt is expected to move the next Add index up by one.
              // This loop only ends if the collection keeps that behavior.
              addIndex = collectionToAddEntry.Add( coreText );
              // remove the entry until we have reached the index we are looking for
              // because, otherwise, we will keep adding CoreText in the collection
              // resulting in a stack overfow since array is not fixe size
              collectionToAddEntry.RemoveAt( addIndex );
            }
          }

          // Also covers an Add that returned an index above the desired one. That entry has been
          // removed, and the slot is assigned directly.
          collectionToAddEntry[ desiredIndexInCollection ] = coreText;
        }
      }
    }
  }
}
