/*
 * Plug-in factory that yields PlcEntityBlock header providers for two kinds of destination. Create
 * checks both arguments and dispatches on the runtime type of the destination. A project object
 * yields a header filled by PlcEntityBlock.CreateInstance, except for library type instances and
 * objects that are not code blocks, data blocks or user types, which yield null. An XML element
 * yields an empty header when its "Id" attribute is "Block". Any other destination type gives
 * null.
 */
using System;
using System.Xml.Linq;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using static Siemens.Welrator.PlcLanguages.BlockLogic.IProvider;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
   internal class PlcEntityBlockHeaderFactory : AbstractDlc, VelvoTroEntityProviderFactory
   {
      #region Member

      /// <summary>
      /// Value of the Id attribute that marks an XML entity as a block header.
      /// </summary>
      private const String s_EntityIdBlock = "Block";
      private const String s_EntityIdAttribute = "Id";

      #endregion

      #region Constructors

      /// <summary>
      /// Construktor
      /// </summary>
      public PlcEntityBlockHeaderFactory()
      {
      }

      #endregion

      /// <inheritdoc/>
      protected override Automation.Basics.IDlc OnRequestNewInstance()
      {
         // Each new instance requested through the plug-in base is a fresh, stateless factory.
         return new PlcEntityBlockHeaderFactory();
      }

      #region VelvoTroEntityBlockHeaderFactory Members

      /// <summary>
      /// Null arguments throw ArgumentNullException; destinations that are neither ICoreObject nor
      /// XElement give null, not an exception.
      /// </summary>
      public VelvoTroEntityProvider Create<T>(VelvoTroEntityInfo plcEntity, T destination)
      {
         if (plcEntity == null)
            throw new ArgumentNullException("plcEntity");

         if (destination == null)
            throw new ArgumentNullException("destination");

         if (destination is ICoreObject)
            return CreatePlcEntityProviderImpl(plcEntity, destination as ICoreObject);

         else if (destination is XElement)
            return CreatePlcEntityProviderImpl(plcEntity, destination as XElement);

         return null;
      }

      private VelvoTroEntityProvider CreatePlcEntityProviderImpl(VelvoTroEntityInfo plcEntity, ICoreObject coreObject)
      {
         // Only code block, data block and user type objects are accepted; this matches the type
         // check inside PlcEntityBlock.CreateInstance, so that check never throws on this path.
         if (coreObject.IsTypeOf(typeof(CodeBlockData)) || 
            coreObject.IsTypeOf(typeof(DataBlockData)) || 
            coreObject.IsTypeOf(typeof(UserTypeData)))
         {
            // Instances of library types are not supported
            var generalBlockSourceData = (IGeneralBlockSourceData)coreObject.GetAttributeSet(typeof(IGeneralBlockSourceData));
            // Objects without general block source data are not filtered and go on to header
            // creation.
            if (generalBlockSourceData != null)
            {
               // Instances of global or user library types yield no provider, so such blocks carry
               // no header entity.
               if (generalBlockSourceData.BlockType == BlockType.GlobalLibTypeInstance ||
                   generalBlockSourceData.BlockType == BlockType.UserLibTypeInstance)
               {
                  return null;
               }
            }

            return PlcEntityBlock.CreateInstance(plcEntity, coreObject);
         }
         else
         {
            // unsupported type of block
            return null;
         }
      }

      private VelvoTroEntityProvider CreatePlcEntityProviderImpl(VelvoTroEntityInfo plcEntity, XElement entityXml)
      {
         // An XML entity without an Id attribute throws NotSupportedException, whereas an unknown
         // Id value just gives null.
         XAttribute entityIdAttrib = entityXml.Attribute(s_EntityIdAttribute);
         if (entityIdAttrib == null)
            throw new NotSupportedException("Entity needs id attribute");

         String entityId = entityIdAttrib.Value.ToString();
         if (entityId == s_EntityIdBlock)
         {
            // Builds an empty header, like the one CreateInstance starts from; its values are
            // expected to be filled later by reading the XML.
            var blockhnd = PlcBlockHeaderProviderFactory.Instance.Create<XElement>(plcEntity, new XElement("type"));
            return new PlcEntityBlock((VelvoTroBlockEntity)blockhnd, (VelvoTroEntityProvider<XElement>)blockhnd);
         }
         else
         {
            // unsupported type of block
            return null;
         }
      }

      #endregion
   }
}
