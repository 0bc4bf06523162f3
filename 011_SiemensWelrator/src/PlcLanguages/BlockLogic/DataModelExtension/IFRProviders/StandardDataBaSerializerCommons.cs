/*
 * Converts a data bag's standard attribute sets to and from XML. Serializing builds an
 * AttributeSet element named by the set's interface full name, with one Attribute child per stored
 * value: blobs as Base64 text and the hash as four decimal parts joined by hyphens. Deserializing
 * picks a reader by that name and writes each Attribute child back into the set held by the target
 * core object.
 */
using System;
using System.Xml.Linq;
using Siemens.Welrator.Lang.Model.DataBags;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders
{
  internal static class StandardDataBaSerializerCommons
  {
    /// <summary>
    /// The readers' switch labels use these same constants, so renaming one changes both the XML
    /// that is written and which existing XML can still be read.
    /// </summary>
    private const string NameOfDataAttribute = "Data";
    private const string NameOfExtensionDataAttribute = "ExtensionData";
    private const string NameOfConsistencyDataAttribute = "ConsistencyData";
    private const string NameOfHashAttribute = "Hash";
    private const string NameOfNameXAttribute = "name";
    private const string NameOfAttributeXElement = "Attribute";

    

    #region serializing

    /// <summary>
    /// Always returns the root element, with no children when all three blobs are empty and the
    /// hash is all zero; children appear in the order Data, ExtensionData, ConsistencyData, Hash
    /// for whichever are present.
    /// </summary>
    internal static XElement GetSerializedAttributeSet_IStandardDataBagData( IStandardDataBagData attributeSet)
    {
      if ( attributeSet == null )
        throw new System.ArgumentNullException( "attributeSet" );

      XElement rootSet = GetAttributeSetRootElement( typeof( IStandardDataBagData ) );

      XElement standardDataSerializedAs = null;

      // The local is reused for each of the three blobs in turn; an empty blob is left out rather
      // than written as an empty Attribute.
      CoreBlob internalImpl = attributeSet.Data;
      if ( internalImpl.Length != 0 )
      {
        standardDataSerializedAs = new XElement( XName.Get( NameOfAttributeXElement ) ) { Value = FormatCoreBlobAsXMLValue( internalImpl ) };
        standardDataSerializedAs.Add( new XAttribute( XName.Get( NameOfNameXAttribute ), NameOfDataAttribute ) );

        rootSet.Add( standardDataSerializedAs );
      }

      internalImpl = attributeSet.ExtensionData;
      if ( internalImpl.Length != 0 )
      {
        standardDataSerializedAs = new XElement( XName.Get( NameOfAttributeXElement ) ) { Value = FormatCoreBlobAsXMLValue( internalImpl ) };
        standardDataSerializedAs.Add( new XAttribute( XName.Get( NameOfNameXAttribute ), NameOfExtensionDataAttribute ) );

        rootSet.Add( standardDataSerializedAs );
      }
      internalImpl = attributeSet.ConsistencyData;
      if ( internalImpl.Length != 0 )
      {
        standardDataSerializedAs = new XElement( XName.Get( NameOfAttributeXElement ) ) { Value = FormatCoreBlobAsXMLValue( internalImpl ) };
        standardDataSerializedAs.Add( new XAttribute( XName.Get( NameOfNameXAttribute ), NameOfConsistencyDataAttribute ) );

        rootSet.Add( standardDataSerializedAs );

      }
      // The hash is written only when at least one of its four parts is nonzero; for example,
      // parts 1, 0, 0, 0 give the value "1-0-0-0".
      Hash256 hash = attributeSet.Hash;
      if ( IsAllNullValueHash( hash ) == false )
      {
        standardDataSerializedAs = new XElement( XName.Get( NameOfAttributeXElement ) ) { Value = FormatHashAsXMLValue( hash ) };
        standardDataSerializedAs.Add( new XAttribute( XName.Get( NameOfNameXAttribute ), NameOfHashAttribute ) );

        rootSet.Add( standardDataSerializedAs );
      }


      return rootSet;
    }

    internal static XElement GetSerializedAttributeSet_IDataBagConsistencyData( IDataBagConsistencyData attributeSet )
    {
      if (attributeSet == null )
        throw new System.ArgumentNullException( "attributeSet" );

      XElement rootSet = GetAttributeSetRootElement( typeof( IDataBagConsistencyData ) );

      XElement standardDataConsitency = null;

      Hash256 hash = attributeSet.Hash;
      if ( IsAllNullValueHash( hash ) == false )
      {
        standardDataConsitency = new XElement( XName.Get( NameOfAttributeXElement ) ) { Value = FormatHashAsXMLValue( hash ) };
        standardDataConsitency.Add( new XAttribute( XName.Get( NameOfNameXAttribute ), NameOfHashAttribute ) );

        rootSet.Add( standardDataConsitency );
      }

      // Unlike the hash, LastModified is always written, as the tick count of the UTC time; the
      // reader rebuilds it with DateTimeKind.Utc, so the round trip keeps the instant but yields a
      // UTC value.
      standardDataConsitency = new XElement( XName.Get( NameOfAttributeXElement ) ) {Value = attributeSet.LastModified.ToUniversalTime().Ticks.ToString() };
      standardDataConsitency.Add( new XAttribute( XName.Get( NameOfNameXAttribute ), "LastModified" ) );
      rootSet.Add( standardDataConsitency );

      return rootSet;
    }

    #endregion

    #region deserializing
    /// <summary>
    /// Returns false for an unknown set name. The two "RALBENEX." names are accepted as aliases for
    /// the same sets.
    /// </summary>
    internal static Boolean DeserializeAttributeSet(XElement serializedContent, ICoreObject coreObject )
    {
      // The name attribute is read without a null check, so an element lacking it throws
      // NullReferenceException instead of returning false.
      string name = serializedContent.Attribute( NameOfNameXAttribute ).Value;
      if ( name == typeof( IStandardDataBagData ).FullName )
      {
        DeserializeAttributeSet_IStandardDataBagData( serializedContent, coreObject );
      }
      else if ( name == typeof( IDataBagConsistencyData ).FullName )
      {
        DeserializeAttributeSet_IDataBagConsistencyData( serializedContent, coreObject );
      }
      else if ( name == "RALBENEX.Siemens.Welrator.Lang.Model.DataBags.IStandardDataBagDataImplementation" )
      {
        DeserializeAttributeSet_IStandardDataBagData( serializedContent, coreObject );
      }
      else if ( name == "RALBENEX.Siemens.Welrator.Lang.Model.DataBags.IDataBagConsistencyData" )
      {
        DeserializeAttributeSet_IDataBagConsistencyData( serializedContent, coreObject );
      }
      else
      {
        return false;
      }

      return true;
    }

    private static void DeserializeAttributeSet_IStandardDataBagData( XElement serializedContent, ICoreObject coreObject )
    {
      // Gets the set through GetAttributeSet and casts it; each Attribute child then replaces one
      // member, and a member with no child keeps its current value.
      IStandardDataBagData extensionDataBagImpl = (IStandardDataBagData)coreObject.GetAttributeSet( typeof( IStandardDataBagData ) );

      foreach ( XElement attributeElement in serializedContent.Elements( NameOfAttributeXElement ) )
      {
        CoreBlob stateBlob = null;
        switch ( attributeElement.Attribute( NameOfNameXAttribute ).Value )
        {
          case NameOfDataAttribute:
            // Each blob is taken from the set, filled through a write-only stream that
            // WriteCoreBlobStream closes, and assigned back so the set holds the written content.
            stateBlob = extensionDataBagImpl.Data;
            WriteCoreBlobStream( stateBlob.GetStream( BlobMode.WriteOnly, System.IO.FileAccess.Write ), attributeElement );
            extensionDataBagImpl.Data = stateBlob;
            break;
          case NameOfExtensionDataAttribute:
            stateBlob = extensionDataBagImpl.ExtensionData;
            WriteCoreBlobStream( stateBlob.GetStream( BlobMode.WriteOnly, System.IO.FileAccess.Write ), attributeElement );
            extensionDataBagImpl.ExtensionData = stateBlob;
            break;
          case NameOfConsistencyDataAttribute:
            stateBlob = extensionDataBagImpl.ConsistencyData;
            WriteCoreBlobStream( stateBlob.GetStream( BlobMode.WriteOnly, System.IO.FileAccess.Write ), attributeElement );
            extensionDataBagImpl.ConsistencyData = stateBlob;
            break;
          case NameOfHashAttribute:
            extensionDataBagImpl.Hash = HashFromXMLValue( attributeElement.Value );
            break;
          // Any Attribute name other than the four known ones aborts the set with
          // InvalidOperationException, and values already written before it stay in place.
          default:
            throw new InvalidOperationException();
        }
      }
    }

    private static void DeserializeAttributeSet_IDataBagConsistencyData( XElement serializedContent, ICoreObject coreObject )
    {
      IDataBagConsistencyData extensionDataBagImpl = (IDataBagConsistencyData)coreObject.GetAttributeSet( typeof( IDataBagConsistencyData ) );

      // Only Hash and LastModified are accepted here, so an Attribute from the standard set such
      // as Data throws InvalidOperationException.
      foreach ( XElement attributeElement in serializedContent.Elements( "Attribute" ) )
      {
        switch ( attributeElement.Attribute( NameOfNameXAttribute ).Value )
        {
          case NameOfHashAttribute:
            extensionDataBagImpl.Hash = HashFromXMLValue( attributeElement.Value );
            break;
          case "LastModified":
            extensionDataBagImpl.LastModified = new DateTime( long.Parse( attributeElement.Value ), DateTimeKind.Utc );
            break;
          default:
            throw new InvalidOperationException();
        }
      }
    }
    #endregion

    #region helper methods
    /// <summary>
    /// Decodes the whole Base64 text first, so malformed text throws FormatException before any
    /// byte is written, then writes all bytes in one call and disposes the stream it was given.
    /// </summary>
    private static void WriteCoreBlobStream( System.IO.Stream stream, XElement attributeElement )
    {
      byte[] data = Convert.FromBase64String( attributeElement.Value );
      using ( stream )
      {
        stream.Write( data, 0, data.Length );
      }
    }

    /// <summary>
    /// Reverses FormatHashAsXMLValue: "1-2-3-4" splits into four parts parsed as UInt64 for Hash00
    /// through Hash03; fewer than four parts throws IndexOutOfRangeException, and extra parts are
    /// ignored.
    /// </summary>
    private static Hash256 HashFromXMLValue( string p )
    {
      string[] parts = p.Split( '-' );
      Hash256 serializedHash =  new Hash256( UInt64.Parse( parts[ 0 ] ), UInt64.Parse( parts[ 1 ] ), UInt64.Parse( parts[ 2 ] ), UInt64.Parse( parts[ 3 ] ) );
      return serializedHash;
    }

    private static string FormatHashAsXMLValue( Hash256 hash256 )
    {
      return hash256.Hash00.ToString() + "-" + hash256.Hash01.ToString() + "-" + hash256.Hash02.ToString() + "-" + hash256.Hash03.ToString();
    }

    private static string FormatCoreBlobAsXMLValue( CoreBlob coreBlob )
    {
      if ( coreBlob.Length > 0 )
      {
        byte[] data = coreBlob.ReadToArray();
        return Convert.ToBase64String( data );
      }
      return string.Empty;
    }

    /// <summary>
    /// The name attribute carries the interface's full type name, which DeserializeAttributeSet
    /// compares against to choose the reader.
    /// </summary>
    private static XElement GetAttributeSetRootElement( Type attributeType )
    {
      XElement attrNode = new XElement( XName.Get( "AttributeSet" ) );
      attrNode.Add( new XAttribute( XName.Get( NameOfNameXAttribute ), attributeType.FullName ) );
      return attrNode;
    }

    private static bool IsAllNullValueHash( Hash256 hashValue )
    {
      return hashValue.Hash00 == 0 && hashValue.Hash01 == 0 && hashValue.Hash02 == 0 && hashValue.Hash03 == 0;
    }
    #endregion
  }
}
