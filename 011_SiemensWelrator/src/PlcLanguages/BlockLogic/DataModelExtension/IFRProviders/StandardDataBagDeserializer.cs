/*
 * Rebuilds a data bag from a StandardDataBag XML element through two entry points.
 * DeserializeFromContent reads the plugin attributes into a CreateParams initializer, passes the
 * whole element as CustomInitializer, and creates the data bag type matching the parent's type.
 * Deserialize walks the children for an existing core object, sending CoreTextEntries to the
 * index-preserving comment reader and AttributeSet elements to StandardDataBaSerializerCommons.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.DataBags;
using Siemens.Welrator.Lang.Toolbox;
using Siemens.Welrator.PlcLanguages.DataModelExtension;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DataModelExtension.IFRProviders
{
  internal class StandardDataBagDeserializer
  {
    private readonly ICoreObject coreObject;

    public StandardDataBagDeserializer( ICoreObject coreObject )
    {
      this.coreObject = coreObject;
    }

    public void Deserialize( XElement serializedContent )
    {
      if ( serializedContent == null )
        throw new System.ArgumentNullException( "serializedContent" );

      if ( !IsSerializedContent( serializedContent ) )
        throw new System.ArgumentException( "The content-data can not be processed by this implementation!", "serializedContent" );

      // Children are handled in document order, and elements with any other name are skipped; the
      // result of DeserializeAttributeSet is not checked, so an AttributeSet with an unknown name
      // is skipped too.
      foreach ( XElement subElement in serializedContent.Elements() )
      {
        switch ( subElement.Name.LocalName )
        {
          case "CoreTextEntries":
            {
              DeserializeCoreTextContainer( subElement, coreObject );
              break;
            }
          case "AttributeSet":
            {
              StandardDataBaSerializerCommons.DeserializeAttributeSet( subElement, coreObject );
              break;
            }
        }
      }
    }

    #region static methods

    public static bool IsSerializedContent( XElement serializedContent )
    {
      return ( serializedContent != null && serializedContent.Name == XName.Get( "StandardDataBag" ) );
    }

    public static void DeserializeFromContent( XElement serializedContent, ICoreObject parentObject )
    {
      if ( serializedContent == null )
        throw new System.ArgumentNullException( "serializedContent" );

      if ( !IsSerializedContent( serializedContent ) )
        throw new System.ArgumentException( "The content-data can not be processed by this implementation!", "serializedContent" );

      XAttribute att = null;
      CreateParams param = new CreateParams();

      //following elements must exist in a valid serialized string:
      param.Initializer = new Dictionary<Type, Dictionary<string, object>>();
      Dictionary<string, object> dict = new Dictionary<string, object>();
      // pluginId is required: a missing attribute throws NullReferenceException, and a malformed
      // value throws FormatException from the Guid constructor.
      dict.Add( "PluginId", new Guid( serializedContent.Attribute( "pluginId" ).Value ) );


      // behavior and systemId are added only when present and nonempty, while pluginName and
      // pluginPackage always get an entry, defaulting to an empty string.
      att = serializedContent.Attribute( "behavior" );
      if ( att != null && !string.IsNullOrEmpty( att.Value ) )
      {
        dict.Add( "Behavior", ulong.Parse( att.Value ) );
      }

      att = serializedContent.Attribute( "pluginName" );
      dict.Add( "PluginName", att == null || string.IsNullOrEmpty( att.Value ) ? string.Empty : att.Value );

      att = serializedContent.Attribute( "pluginPackage" );
      dict.Add( "PluginPackage", att == null || string.IsNullOrEmpty( att.Value ) ? string.Empty : att.Value );

      att = serializedContent.Attribute( "systemId" );
      if ( att != null && !string.IsNullOrEmpty( att.Value ) )
      {
        dict.Add( "SystemId", new Guid( att.Value ) );
      }
      param.Initializer.Add( typeof( IDataBagDescriptionData ), dict );


      param.CustomInitializer = serializedContent;


      // The first matching parent type decides which data bag type is created; a parent of none of
      // the four types gets no data bag, and the method returns without error.
      if ( parentObject.IsTypeOf( typeof( Siemens.Welrator.Lang.Model.Blocks.CompileUnitData ) ) )
      {
        StandardCompileUnitDataBagData.CreateInstance( parentObject.Context, parentObject, param  );
      }
      else if ( parentObject.IsTypeOf( typeof( Siemens.Welrator.Lang.Model.Blocks.CodeBlockData ) ) )
      {
        StandardCodeBlockDataBagData.CreateInstance( parentObject.Context, parentObject, param  );
      }
      else if ( parentObject.IsTypeOf( typeof( Siemens.Welrator.Lang.Model.Blocks.DataBlockData ) ) )
      {
        StandardDataBlockDataBagData.CreateInstance( parentObject.Context, parentObject, param  );
      }
      else if ( parentObject.IsTypeOf( typeof( Siemens.Welrator.Lang.Model.Blocks.UserTypeData ) ) )
      {
        StandardUserDataTypeDataBagData.CreateInstance( parentObject.Context, parentObject, param  );
      }
    }
    #endregion


    /// <summary>
    /// The using block disposes the linked core-text collection once the comments have been
    /// inserted at their stored indexes.
    /// </summary>
    private static void DeserializeCoreTextContainer( XElement subElement, ICoreObject coreObject )
    {
      //add coretext data
      using ( ICoreObjectCollection relatedTexts = coreObject.GetLinkedObjects( ExtensionDataBagBaseData.DataBagCoreTexts ) )
      {
        FixedIndexCollectionCoreTextSerializer.Deserialize( subElement, coreObject, relatedTexts );
      }
    }

  }
}
