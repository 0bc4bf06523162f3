using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.DataBags;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.DataModelExtension;
using System.Globalization;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders
{
  /// <summary>
  /// This serializer is specialized for the "direct" serialization of IStandardDataBagData modell-instances.
  /// It is NOT a general purpose serializer but it will provide all IStandardDataBagData-Fields and for what we could need in the future
  /// for the declaration, the code-part and the block-root.
  /// This methods must return all serialized content to build a corresponding model instance.
  /// </summary>
  internal class StandardDataBagSerializer : IDataBagSerializer
  {
    private readonly ICoreObject m_CoreObject;
    private readonly IHwcnMethodFacade m_HwcnFacade;

    public StandardDataBagSerializer( ICoreObject coreObject, IHwcnMethodFacade hwcnMethodFacade )
    {
      m_CoreObject = coreObject;
      m_HwcnFacade = hwcnMethodFacade;
    }

    /// <summary>
    /// Yields the attribute sets first and the core texts last. Because this is an iterator,
    /// nothing runs until the caller enumerates it.
    /// </summary>
    IEnumerable<XElement> IDataBagSerializer.GetSerializedContent()
    {
      if ( m_CoreObject.IsDeleted )
      {
        //we may provide empty element but do not serialize deleted ones!
        yield break;
      }

      // GetAttributeSet is called with false here. If it returns null, the serializer throws
      // ArgumentNullException.
      IStandardDataBagData dataBagData = (IStandardDataBagData)m_CoreObject.GetAttributeSet( typeof( IStandardDataBagData ), false );
      XElement standardDataSerializedAs = StandardDataBaSerializerCommons.GetSerializedAttributeSet_IStandardDataBagData( dataBagData );
      if ( standardDataSerializedAs != null )
      {
        yield return standardDataSerializedAs;
      }

      IDataBagConsistencyData consistence = (IDataBagConsistencyData)m_CoreObject.GetAttributeSet( typeof( IDataBagConsistencyData ), false );
      standardDataSerializedAs = StandardDataBaSerializerCommons.GetSerializedAttributeSet_IDataBagConsistencyData( consistence );
      if ( standardDataSerializedAs != null )
      {
        yield return standardDataSerializedAs;
      }

      //get Core-Texts (Comments)
      using ( ICoreObjectCollection relatedTexts = m_CoreObject.GetLinkedObjects( ExtensionDataBagBaseData.DataBagCoreTexts ) )
      {
        XElement serializedCoreTextEntry = FixedIndexCollectionCoreTextSerializer.SerializeToXElement( GetRelevantCoreTextEntries( relatedTexts ), GetTargetCultures() );
        if ( serializedCoreTextEntry != null )
        {
          yield return serializedCoreTextEntry;
        }
      }
    }

    private IList<CultureInfo> GetTargetCultures()
    {
      return m_HwcnFacade.GetTargetCultureList( m_CoreObject.GetTarget() ).ToList();
    }

    private static IEnumerable<KeyValuePair<ICoreText, int>> GetRelevantCoreTextEntries( ICoreObjectCollection collectionOfObjects )
    {
      // Null and deleted entries are skipped, but the index is still taken from the full
      // collection, so gaps survive the round trip.
      IEnumerable<ICoreObject> actualContainingCoreObjects = collectionOfObjects.Cast<ICoreObject>().Where( a => a != null && !a.IsDeleted );

      foreach ( ICoreObject coreObject in actualContainingCoreObjects )
      {
        ICoreText text = coreObject as ICoreText;
        if ( text != null )
        {
          //Pair the object with the index. We need the index!
          yield return new KeyValuePair<ICoreText, int>( text, collectionOfObjects.IndexOf( coreObject ) );
        }
      }
    }

    #region static Methods

    /// <summary>
    /// Returns null when the bag offers no IDataBagSerializer or produces no child content. The
    /// attributes alone are never stored.
    /// </summary>
    public static XElement GetXElement( IExtensionDataBag extensionDataBag )
    {
      XElement res = new XElement( XName.Get( "StandardDataBag" ) );
      res.Add( new XAttribute( XName.Get( "pluginId" ), extensionDataBag.PluginId ) );
      res.Add( new XAttribute( XName.Get( "behavior" ), (ulong)extensionDataBag.Behavior ) );
      res.Add( new XAttribute( XName.Get( "pluginName" ), extensionDataBag.PluginName ) );
      res.Add( new XAttribute( XName.Get( "pluginPackage" ), extensionDataBag.PluginPackage ) );
      res.Add( new XAttribute( XName.Get( "systemId" ), extensionDataBag.SystemId ) );

      IServiceProvider serviceProvider = extensionDataBag;
      IDataBagSerializer serializer = serviceProvider != null ? (IDataBagSerializer)serviceProvider.GetService( typeof( IDataBagSerializer ) ) : null;

      if ( serializer == null )
      {
        return null;
      }

      foreach ( XElement subElement in serializer.GetSerializedContent() )
      {
        res.Add( subElement );
      }

      //don't serialize empty XElements
      if ( !res.HasElements )
      {
        return null;
      }

      return res;
    }

    #endregion
  }
}
