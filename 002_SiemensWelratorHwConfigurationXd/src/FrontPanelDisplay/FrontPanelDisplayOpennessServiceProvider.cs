/*
 * Changes the user-defined logo settings of a CPU display config object and keeps the stored logo
 * images consistent with those settings. Each public method resolves the config object and checks
 * it with IsValidState first, returning false when the engineering state or operational mode rules
 * the change out. Loading a logo stores two blobs: the original as a BMP under OriginalLogo, and a
 * copy scaled to the display's maximum logo size, written as an 8-bit image under CompanyLogo
 * together with its checksum. Changing the adapt setting re-derives CompanyLogo from the stored
 * original, and disabling the logo clears both blobs. Each instance owns one ImageConverter, which
 * is dropped on Detach.
 */
using System;
using System.Drawing;
using System.IO;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.UI.Dpi;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Services.Openness;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.FrontPanelDisplay
{
   internal class FrontPanelDisplayOpennessServiceProvider : DlcBase, IFrontPanelDisplayOpennessServiceProvider
   {
      /// <summary>
      /// Service id carried by every feedback exception raised here; the three message keys below
      /// choose the feedback text.
      /// </summary>
      private const string c_ServiceId = "FrontPanelDisplayFeedback";
      private const string c_FeedbackMessageUserDefinedLogoPageNotEnabled = "OPN_UserDefinedLogoPageNotEnabled";
      private const string c_FeedbackMessageFileInvalid = "OPN_UserDefinedLogoFileInvalid";
      private const string c_FeedbackMessageFileNotExists = "OPN_FileNotExist";

      /// <summary>
      /// Does the image scaling, 8-bit encoding, byte-to-image conversion and checksum work. Detach
      /// sets it to null, so the image operations depend on the instance still being attached.
      /// </summary>
      private ImageConverter m_ImageConverter = new ImageConverter();

      /// <summary>
      /// Builds a new provider attached to the given context instead of copying this one, so the
      /// clone gets its own ImageConverter from the field initializer.
      /// </summary>
      public override IDlc Clone(IWorkingContext workingContext)
      {
         var frontPanelDisplayOpennessServiceProvider = new FrontPanelDisplayOpennessServiceProvider();
         frontPanelDisplayOpennessServiceProvider.Attach(workingContext);
         return frontPanelDisplayOpennessServiceProvider;
      }

      public override void Detach()
      {
         m_ImageConverter = null;
         base.Detach();
      }

      /// <summary>
      /// Sets the User Defined Logo Activated attribute, resets the logo attributes in the case where it is disabled
      /// </summary>
      public bool SetUserDefinedLogoActivated(ICoreObject cpuDisplay, bool attributeValue)
      {
         var cpuDisplayConfigObject = cpuDisplay.GetConfigObject();

         if (!IsValidState(cpuDisplayConfigObject))
         {
            return false;
         }

         // The return value reflects only this write. The reset below runs even if the write
         // failed, and it changes anything only when the new value is false.
         var setUserDefinedLogoEnabled = cpuDisplayConfigObject.AttributeAccess.SetAnyAttribute("IsUserDefinedLogoEnabled", attributeValue);
         ResetAttributesIfUserDefinedLogoDisabled(cpuDisplayConfigObject, attributeValue);

         return setUserDefinedLogoEnabled.IsOkay;
      }

      /// <summary>
      /// Sets the Adapt Logo attribute, only when the User Defined Logo is enabled
      /// </summary>
      public bool SetAdaptLogoActivated(ICoreObject cpuDisplay, bool attributeValue)
      {
         var cpuDisplayConfigObject = cpuDisplay.GetConfigObject();

         if (!IsValidState(cpuDisplayConfigObject))
         {
            return false;
         }

         var accessCode = new AttributeAccessCode();
         // The read uses a fresh access code and defaults to false, so a missing or unreadable
         // attribute counts as a disabled logo and leads to the exception below.
         var isUserDefinedLogoEnabled = cpuDisplayConfigObject.AttributeAccess.GetAnyAttribute("IsUserDefinedLogoEnabled", accessCode, false);

         if (isUserDefinedLogoEnabled)
         {
            // The stored original is read before StretchLogo changes and is then transformed again
            // with the new value, so CompanyLogo follows the setting. With no stored original,
            // only the attribute changes.
            var originalLogoBlob = FrontPanelHelper.GetOriginalImageAttribute(cpuDisplayConfigObject);
            var setStretchLogoEnabled = cpuDisplayConfigObject.AttributeAccess.SetAnyAttribute("StretchLogo", attributeValue);
            SaveOriginalLogoImage(attributeValue, cpuDisplayConfigObject, originalLogoBlob);
            return setStretchLogoEnabled.IsOkay;
         }

         throw new ConfigOpennessUserException(c_ServiceId, c_FeedbackMessageUserDefinedLogoPageNotEnabled);
      }

      /// <summary>
      /// Loads the User Defined Logo from the given file and stores it
      /// </summary>
      public bool SetUserDefinedLogo(ICoreObject cpuDisplay, FileInfo attributeValue)
      {
         // A null display or a null file returns false before any attribute is touched.
         if (cpuDisplay == null)
         {
            return false;
         }

         if (attributeValue == null)
         {
            return false;
         }

         var cpuDisplayConfigObject = cpuDisplay.GetConfigObject();

         if (!IsValidState(cpuDisplayConfigObject))
         {
            return false;
         }

         Image originalLogoImage;
         // Image.FromFile reports a file that is not a readable image with OutOfMemoryException,
         // and that becomes the invalid-file feedback. The missing-file exception thrown inside
         // this try is not caught and passes through unchanged.
         try
         {
            if (!File.Exists(attributeValue.FullName))
            {
               throw new ConfigOpennessUserException(c_ServiceId, c_FeedbackMessageFileNotExists);
            }

            originalLogoImage = Image.FromFile(attributeValue.FullName);
         }
         catch (OutOfMemoryException)
         {
            throw new ConfigOpennessUserException(c_ServiceId, c_FeedbackMessageFileInvalid);
         }

         var accessCode = new AttributeAccessCode();
         // StretchLogo decides whether the image is adapted to the display size. The access code
         // is reset so the next read starts from a clean status.
         var isStretchLogoEnabled = cpuDisplayConfigObject.AttributeAccess.GetAnyAttribute("StretchLogo", accessCode, false);
         accessCode.Reset();

         var isUserDefinedLogoEnabled = cpuDisplayConfigObject.AttributeAccess.GetAnyAttribute("IsUserDefinedLogoEnabled", accessCode, false);
         if (isUserDefinedLogoEnabled)
         {
            // SaveLogoTransformedImage takes over originalLogoImage and disposes it. On the
            // disabled path the image is disposed here, before the throw.
            SaveLogoTransformedImage(cpuDisplayConfigObject, originalLogoImage, isStretchLogoEnabled);
            return true;
         }

         originalLogoImage.Dispose();
         throw new ConfigOpennessUserException(c_ServiceId, c_FeedbackMessageUserDefinedLogoPageNotEnabled);
      }

      /// <summary>
      /// Collect the settings for logo and trigger the calculation and conversion logic <see cref="ImageConverter"/>
      /// </summary>
      private void SaveLogoTransformedImage(IConfigBase cpuDisplayConfigObject, Image originalLogoImage, bool isStretchLogoEnabled)
      {
         using (var originalLogoBytesStream = new MemoryStream())
         {
            // The original is redrawn into a Bitmap through the DPI helper and encoded as BMP.
            // This copy is what OriginalLogo holds and what SetAdaptLogoActivated later reads
            // back.
            var minimizedBitmapOriginalLogoImage = DpiAwarenessHelper.GetBitmapFromImageResource(new Bitmap(originalLogoImage));
            minimizedBitmapOriginalLogoImage.Save(originalLogoBytesStream, System.Drawing.Imaging.ImageFormat.Bmp);
            minimizedBitmapOriginalLogoImage.Dispose();

            SaveLogoInConfigObject(cpuDisplayConfigObject, originalLogoBytesStream.ToArray(), "OriginalLogo", true);

            // The display resolution type supplies the maximum logo width and height.
            // isStretchLogoEnabled tells the converter whether to adapt the image to that size.
            var maxLogoSize = FrontPanelHelper.GetDisplayResolutionType(cpuDisplayConfigObject);

            var convertedBitmap = m_ImageConverter.GetTransformedImage(originalLogoImage, maxLogoSize.MaxLogoWidth, maxLogoSize.MaxLogoHeight, isStretchLogoEnabled);
            originalLogoImage.Dispose();

            var transformedImageMemoryStream = new MemoryStream();
            // CompanyLogo gets the raw bytes of the 8-bit image, and that write also stores the
            // checksum. FrontPanelHelper then sets the logo header attributes.
            m_ImageConverter.SaveAs8BitImage(convertedBitmap, transformedImageMemoryStream);
            SaveLogoInConfigObject(cpuDisplayConfigObject, transformedImageMemoryStream.ToArray(), "CompanyLogo", false);
            transformedImageMemoryStream.Dispose();
            FrontPanelHelper.SetLogoHeaderAttributes(cpuDisplayConfigObject);
            convertedBitmap.Dispose();
         }
      }

      /// <summary>
      /// Applies the adapt setting again to the stored original; with no stored original, nothing
      /// is rewritten.
      /// </summary>
      private void SaveOriginalLogoImage(bool attributeValue, IConfigBase cpuDisplayConfigObject, byte[] originalImageBytes)
      {
         if (originalImageBytes != null)
         {
            var originalImage = m_ImageConverter.ConvertByteArrayToImage(originalImageBytes);
            SaveTransformedImageForOpenness(cpuDisplayConfigObject, originalImage, attributeValue);
         }
      }

      /// <summary>
      /// isObject picks the blob encoding: OriginalLogo is serialized as an object, CompanyLogo as
      /// a plain byte array. Only CompanyLogo, matched by ordinal comparison, also updates the logo
      /// checksum, which is computed from the image bytes before they are wrapped in the blob.
      /// </summary>
      private void SaveLogoInConfigObject(IConfigBase configObject, byte[] imageBytes, string attributeName, bool isObject)
      {
         var blobCreator = new BlobCreator();

         if (isObject)
         {
            blobCreator.SerializeObject(imageBytes);
         }
         else
         {
            blobCreator.SerializeByteArray(imageBytes);
         }

         configObject.AttributeAccess.SetAnyAttribute(attributeName, blobCreator.ToBlob());

         if (string.Compare(attributeName, "CompanyLogo", StringComparison.Ordinal) == 0)
         {
            FrontPanelHelper.SetLogoImageCheckSum(m_ImageConverter.GetImageCheckSum(imageBytes), configObject);
         }
      }

      /// <summary>
      /// Saves the original logo image again, transformed with the given adapt logo setting
      /// </summary>
      private void SaveTransformedImageForOpenness(IConfigBase cpuDisplayConfigObject, Image originalLogoImage, bool adaptLogo)
      {
         // A null config object skips the save. The caller here passes an object that IsValidState
         // has already checked.
         if (cpuDisplayConfigObject == null)
         {
            return;
         }

         SaveLogoTransformedImage(cpuDisplayConfigObject, originalLogoImage, adaptLogo);
      }

      private void ResetAttributesIfUserDefinedLogoDisabled(IConfigBase cpuDisplayConfigObject, bool enableUserDefinedLogo)
      {
         // Disabling clears StretchLogo and both image blobs and sets the checksum to 0, so
         // enabling again starts with no logo. Enabling leaves all of these untouched.
         if (!enableUserDefinedLogo)
         {
            cpuDisplayConfigObject.AttributeAccess.SetAnyAttribute("StretchLogo", false);
            cpuDisplayConfigObject.AttributeAccess.SetAnyAttribute<CoreBlob>("CompanyLogo", null);
            cpuDisplayConfigObject.AttributeAccess.SetAnyAttribute<CoreBlob>("OriginalLogo", null);
            FrontPanelHelper.SetLogoImageCheckSum(0, cpuDisplayConfigObject);
         }
      }

      private bool IsValidState(IConfigBase currentObject)
      {
         if (currentObject == null)
         {
            return false;
         }

         // The change is allowed only when the engineering system state equals Online or has the
         // SCE flag set; any other state refuses it.
         if ((currentObject.ConfigObject.HwcnBasicsFacade.EngineeringSystemState != EngineeringSystemStates.Online) &&
            ((currentObject.ConfigObject.HwcnBasicsFacade.EngineeringSystemState & EngineeringSystemStates.SCE) != EngineeringSystemStates.SCE))
         {
            return false;
         }

         // Slave and Master operational modes are refused too; any other mode, such as None,
         // passes.
         if (currentObject.OperationalMode == OperationalModes.Slave || currentObject.OperationalMode == OperationalModes.Master)
         {
            return false;
         }

         return true;
      }
   }
}
