/*
 * Provides memory layout signature providers for block entities in two classes.
 * PlcEntityBlockMemorySignatureFactory holds the signature utility and dispatches Create by
 * destination type. For a project object it builds a provider only when the object supports
 * signature modes and reads the mode from it immediately. For an XML element whose Id is "Block"
 * it returns an unfilled provider. PlcEntityBlockMemorySignatureFactoryDlc is the plug-in face: it
 * builds the factory with the shared MemoryLayoutSignatureServiceUtil instance in OnPostAttach and
 * forwards Create to it, so Create must only be called after attach.
 */
using System;
using System.Xml.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.DLCs;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
   internal class PlcEntityBlockMemorySignatureFactory : VelvoTroEntityProviderFactory
   {
      #region Members

      /// <summary>
      /// Shared with every provider this factory creates, so all of them query and set modes
      /// through the same utility.
      /// </summary>
      private readonly IMemoryLayoutSignatureServiceUtil m_SignatureUtil;
      private const String s_EntityIdBlock = "Block";
      private const String s_EntityIdAttribute = "Id";

      #endregion

      #region Constructor

      /// <summary>
      /// A null utility throws ArgumentNullException.
      /// </summary>
      public PlcEntityBlockMemorySignatureFactory(IMemoryLayoutSignatureServiceUtil signatureUtil)
      {
         if (signatureUtil == null)
            throw new ArgumentNullException("signatureUtil");

         m_SignatureUtil = signatureUtil;
      }

      #endregion

      #region VelvoTroEntityHeaderSignatureProviderFactory Members

      /// <summary>
      /// Null arguments throw ArgumentNullException; destinations of any other type give null.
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
         // Support is checked per object; unsupported objects yield null, so no signature entity
         // is written back for them.
         if (m_SignatureUtil.IsSignatureModeSupported(coreObject))
         {
            var entity = new PlcEntityBlockMemorySignature(m_SignatureUtil);
            // Reads the mode and its exists flag from the object now, so the returned provider
            // already carries the source values; its false result for deleted objects is ignored
            // here.
            entity.ReadDestinationData(plcEntity, coreObject);
            return entity;
         }
         else
         {
            //Source Feature does not support this property, do NOT write it back to target
            return null;
         }
      }

      private VelvoTroEntityProvider CreatePlcEntityProviderImpl(VelvoTroEntityInfo plcEntity, XElement entityXml)
      {
         // A missing Id attribute throws NotSupportedException; a present but different Id yields
         // null.
         XAttribute entityIdAttrib = entityXml.Attribute(s_EntityIdAttribute);
         if (entityIdAttrib == null)
            throw new NotSupportedException("Entity needs id attribute");

         String entityId = entityIdAttrib.Value.ToString();
         if (entityId == s_EntityIdBlock)
         {
            // Returned unfilled: mode Default and exists false until its XML read method is
            // called.
            return new PlcEntityBlockMemorySignature(m_SignatureUtil);
         }
         else
         {
            // unsupported type of block
            return null;
         }
      }

      #endregion
   }

   internal class PlcEntityBlockMemorySignatureFactoryDlc : AbstractDlc, VelvoTroEntityProviderFactory
   {
      #region Members

      /// <summary>
      /// Null until OnPostAttach runs; calling Create earlier throws NullReferenceException.
      /// </summary>
      private VelvoTroEntityProviderFactory m_Factory;

      #endregion

      #region Overrides

      protected override void OnPostAttach()
      {
         base.OnPostAttach();
         // The base attach step runs first, then the factory is built with the shared utility
         // instance.
         m_Factory = new PlcEntityBlockMemorySignatureFactory(MemoryLayoutSignatureServiceUtil.Instance);
      }

      #endregion

      #region VelvoTroEntityHeaderSignatureProviderFactory Members

      /// <summary>
      /// Pure pass-through, so null handling and dispatch are exactly those of the inner factory.
      /// </summary>
      public VelvoTroEntityProvider Create<T>(VelvoTroEntityInfo plcEntity, T destination)
      {
         return m_Factory.Create<T>(plcEntity, destination);
      }

      #endregion
   }
}
