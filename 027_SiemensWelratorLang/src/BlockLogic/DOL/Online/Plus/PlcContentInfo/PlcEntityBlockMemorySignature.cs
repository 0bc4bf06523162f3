using System;
using System.Xml.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using Siemens.Welrator.Lang.Model;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
   /// <summary>
   /// This descriptor manages the custom data which is attached to the PLC block entity.
   /// This is the memory layout signature mode (see <see cref="Siemens.Welrator.Lang.BlockInterface.DOL.Services.MemoryLayoutSignature.MemoryLayoutSignatureMode"/>.)
   /// </summary>
   internal class PlcEntityBlockMemorySignature : VelvoTroEntityProvider<XElement>, VelvoTroEntityProvider<ICoreObject>
   {
      #region Members

      private readonly IMemoryLayoutSignatureServiceUtil m_SignatureUtil;
      private const string m_LayoutModeAttribute = "Mode";
      private const string m_LayoutModeExistsAttribute = "Exists";

      /// <summary>
      /// Default stands for "no explicit mode" in the XML writer below.
      /// </summary>
      private MemoryLayoutSignatureMode m_MemoryLayoutSignatureMode = MemoryLayoutSignatureMode.Default;
      private bool m_MemoryLayoutSignatureModeExists;

      #endregion

      public string ProviderId
      {
         get { return "MemorySignature"; }
      }

      /// <summary>
      /// Constructor.
      /// </summary>
      /// <param name="signatureUtil"></param>
      public PlcEntityBlockMemorySignature(IMemoryLayoutSignatureServiceUtil signatureUtil)
      {
         if (signatureUtil == null)
            throw new ArgumentNullException("signatureUtil");

         m_SignatureUtil = signatureUtil;
      }

      /// <summary>
      /// Get signature mode from plc block.
      /// </summary>
      /// <param name="plcEntity"></param>
      /// <param name="destinationData"></param>
      /// <returns></returns>
      public bool ReadDestinationData(VelvoTroEntityInfo plcEntity, ICoreObject destinationData)
      {
         if (plcEntity == null)
            throw new ArgumentNullException("plcEntity");

         if (destinationData == null)
            throw new ArgumentNullException("destinationData");

         // Deleted or deleting objects are skipped, and false is returned, so state from an
         // earlier read stays as it was.
         if (destinationData.IsDeleted || destinationData.IsDeleting)
            return false;

         m_MemoryLayoutSignatureModeExists = m_SignatureUtil.SignatureModeExists(destinationData);
         m_MemoryLayoutSignatureMode = m_SignatureUtil.GetSignatureMode(destinationData);

         return true;
      }

      /// <summary>
      /// Reads the signature from xml.
      /// 
      /// They are attached as an additional block header entity:
      /// [Header] = 
      ///    [BlockHeader (order: 0)] 
      ///     +  [SignatureMode (order:2)] = MemorySignature
      /// 
      /// </summary>
      /// <param name="plcEntity"></param>
      /// <param name="destinationData"></param>
      /// <returns></returns>
      public bool ReadDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
      {
         if (plcEntity == null)
            throw new ArgumentNullException("plcEntity");

         if (destinationData == null)
            throw new ArgumentNullException("destinationData");

         // Only elements named exactly like ProviderId are read. Others return false and leave the
         // state unchanged.
         if (destinationData.Name.ToString() != ProviderId)
            return false;

         // The state is reset before parsing, so a missing or unparsable Mode reads as Default
         // with Exists false.
         m_MemoryLayoutSignatureMode = MemoryLayoutSignatureMode.Default;
         m_MemoryLayoutSignatureModeExists = false;

         string attrVal = (string)destinationData.Attribute(m_LayoutModeAttribute);
         MemoryLayoutSignatureMode val;
         if (attrVal != null)
         {
            if (Enum.TryParse(attrVal, out val))
            {
               m_MemoryLayoutSignatureMode = val;

               // Exists is only read after Mode parses. For example, Mode="Foo" Exists="true"
               // gives Default with Exists false. A non-boolean Exists value makes
               // Convert.ToBoolean throw.
               attrVal = (string)destinationData.Attribute(m_LayoutModeExistsAttribute);
               if (attrVal != null)
               {
                  m_MemoryLayoutSignatureModeExists = Convert.ToBoolean(attrVal);
               }
            }
         }
         return true;
      }

      /// <summary>
      /// Sets the signature attribute value to block data
      /// </summary>
      /// <param name="plcEntity"></param>
      /// <param name="destinationData"></param>
      /// <returns></returns>
      public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, ICoreObject destinationData)
      {
         if (plcEntity == null)
            throw new ArgumentNullException("plcEntity");

         if (destinationData == null)
            throw new ArgumentNullException("destinationData");

         if (destinationData.IsDeleted || destinationData.IsDeleting)
            return false;

         // Write only when mode has been written in source!
         if (m_MemoryLayoutSignatureModeExists)
         {
            m_SignatureUtil.SetSignatureMode(destinationData, m_MemoryLayoutSignatureMode);
         }

         return true;
      }

      /// <summary>
      /// Writes the signature block to xml.
      /// 
      /// They are attached as an additional block header entity:
      /// [Header] = 
      ///    [BlockHeader (order: 0)] 
      ///     +  [SignatureMode (order:2)] = MemorySignature
      /// 
      /// </summary>
      /// <param name="plcEntity"></param>
      /// <param name="destinationData"></param>
      /// <returns></returns>
      public bool WriteDestinationData(VelvoTroEntityInfo plcEntity, XElement destinationData)
      {
         if (plcEntity == null)
            throw new ArgumentNullException("plcEntity");

         if (destinationData == null)
            throw new ArgumentNullException("destinationData");

         // Returns false, so nothing is written, when the element name is wrong, when the mode was
         // never set in the source, or when the mode is Default. Readers then fall back to the
         // reset values above.
         if (destinationData.Name.ToString() != ProviderId)
            return false;

         if (!m_MemoryLayoutSignatureModeExists)
            return false;

         if (m_MemoryLayoutSignatureMode == MemoryLayoutSignatureMode.Default)
            return false;

         destinationData.SetAttributeValue(m_LayoutModeAttribute, m_MemoryLayoutSignatureMode);
         destinationData.SetAttributeValue(m_LayoutModeExistsAttribute, m_MemoryLayoutSignatureModeExists);
         return true;
      }
   }
}
