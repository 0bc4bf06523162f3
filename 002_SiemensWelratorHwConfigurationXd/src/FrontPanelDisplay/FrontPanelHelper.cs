using Siemens.Automation.CommonServices.Transactions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.FrontPanelDisplay
{
    /// <summary>
    ///   Helper functions for access the Original Logo Image attribute from NortaVel and
    ///     to set the logo attributes `ImagePlanes`, `BitsPerPixel`, `BytesPerPixel` and
    ///     `CompressionAlgorithm` whenever a user modifies a logo.
    /// </summary>
    internal static class FrontPanelHelper
    {
        /// <summary>
        /// Retrieves the original logo image converted to BMP which can be directly used
        /// to send to the device.
        /// </summary>
        /// <param name="configObject">Module/DAP</param>
        /// <returns>Original Logo image converted to BMP in form of an array of bytes.</returns>
        internal static byte[] GetOriginalImageAttribute(IConfigBase configObject)
        {
            var acCode = new AttributeAccessCode();
            if (configObject == null) return null;
            var logoBinaryAttribute = configObject.AttributeAccess.GetAnyAttribute<CoreBlob>(
                "OriginalLogo", acCode, null);
            if (!acCode.IsOkay || logoBinaryAttribute == null) return null;
            var blobCreator = new BlobCreator(logoBinaryAttribute);

            // An empty blob yields null instead of attempting deserialization; a non-empty blob
            // whose object is not a byte array also yields null because of the "as" cast.
            return blobCreator.CurrentBufferSize <= 0 ? null : blobCreator.DeSerializeObject() as byte[];
        }

        /// <summary>
        /// This method will set logo image attributes planes = 1, bits per pixel = 8,
        /// bytes per pixel =1, Compression = NONE in Binary(uint) format inside communication Automation Object.
        /// if Transaction is active then set else open the transaction and set
        /// and then commit it
        /// </summary>
        /// <param name="configObject">Module/DAP ConfigObject</param>
        internal static void SetLogoHeaderAttributes(IConfigBase configObject)
        {
            // When the caller already holds a transaction, writes go into it and committing is
            // left to that caller; opening a second one here is avoided.
            if (configObject.CoreObject.Persistence.IsTransactionActive)
            {
                // Header values describe one plane, 8 bits and 1 byte per pixel, with compression
                // code 0 meaning none.
                configObject.AttributeAccess.SetAnyAttribute(
                    "ImagePlanes", 1u);
                configObject.AttributeAccess.SetAnyAttribute(
                    "BitsPerPixel", 8u);
                configObject.AttributeAccess.SetAnyAttribute(
                    "BytesPerPixel", 1u);
                configObject.AttributeAccess.SetAnyAttribute(
                    "CompressionAlgorithm", 0u);
            }
            else
            {
                // With no active transaction the four writes are grouped in one transaction opened
                // here, so they are committed together by the Commit below.
                var trans = configObject.CoreObject.Persistence.BeginTransaction();
                configObject.AttributeAccess.SetAnyAttribute(
                    "ImagePlanes", 1u);
                configObject.AttributeAccess.SetAnyAttribute(
                    "BitsPerPixel", 8u);
                configObject.AttributeAccess.SetAnyAttribute(
                    "BytesPerPixel", 1u);
                configObject.AttributeAccess.SetAnyAttribute(
                    "CompressionAlgorithm", 0u);
                trans.Commit();
            }
        }

        /// <summary>
        /// API to set logo image check sum
        /// </summary>
        /// <param name="checkSum">CheckSum uint value computed in UI.</param>
        /// <param name="configObject">Module/DAP</param>
        internal static void SetLogoImageCheckSum(uint checkSum, IConfigBase configObject)
        {
            var acEap = new AttributeAccessCode();
            // This read only probes whether the attribute exists; the returned value is discarded
            // and the access code decides between Set and Add below.
            configObject.AttributeAccess.GetAnyAttribute("CompanyLogoCheckSum", acEap, (uint)0);

            // if a transaction is active then set the attribute else open a new transaction
            // set then commit it.
            if (configObject.CoreObject.Persistence.IsTransactionActive)
            {
                // if exists then modify the attribute with the checkSum passed
                if (acEap.IsOkay)
                    configObject.AttributeAccess.SetAnyAttribute("CompanyLogoCheckSum", checkSum);
                else
                {
                    // The attribute does not exist yet on this object, so it must be added rather
                    // than set.
                    configObject.AttributeAccess.AddAnyAttribute("CompanyLogoCheckSum",
                      null, checkSum, false, true);
                }

            }
            else
            {
                var trans = configObject.CoreObject.Persistence.BeginTransaction();

                // if exists set the check sum with new value passed.
                if (acEap.IsOkay)
                    configObject.AttributeAccess.SetAnyAttribute("CompanyLogoCheckSum", checkSum);
                else
                {
                    configObject.AttributeAccess.AddAnyAttribute("CompanyLogoCheckSum",
                      null, checkSum, false, true);
                }

                // Without this commit the checksum written in the transaction opened above is not
                // persisted.
                trans.Commit();
            }
        }

        ///<summary>
        ///   This method will retrieve the logo image from Communication IpParameters. 
        ///   Use this method to show the image in "image preview" area of UI.
        ///</summary>
        ///<param name="configObject">Module/DAP</param>
        internal static byte[] GetLogoImagePreviewAttribute(IConfigBase configObject)
        {
            var ac2 = new AttributeAccessCode();

            // Null input returns null rather than throwing, matching GetOriginalImageAttribute;
            // the other methods here have no such check.
            if (configObject == null) return null;

            var evdDisplay = configObject.AttributeAccess.GetAnyAttribute("CompanyLogo", ac2,
              (CoreBlob)null);

            if (ac2.IsOkay && evdDisplay != null)
            {
                var evdDisplayBlobCreator = new BlobCreator(evdDisplay);

                // The whole current buffer is read back as raw bytes, unlike the original logo,
                // which is deserialized as an object.
                return evdDisplayBlobCreator.DeSerializeByteArrayOfKnownSize(
                  evdDisplayBlobCreator.CurrentBufferSize);
            }
            return null;
        }

        ///<summary>
        ///   This method will get the resolution type "240*260" or "128*120" based upon
        ///   DisplayType attribute value read from Hardware. 
        ///</summary>
        ///<param name="configObject">Module/DAP</param>
        internal static LogoDetails GetDisplayResolutionType(IConfigBase configObject)
        {
            LogoDetails logoDetails = new LogoDetails();

            var ac = new AttributeAccessCode();

            uint displayType = configObject.AttributeAccess.GetAnyAttribute(
              "DisplayType", ac, (uint)0);

            // If the attribute cannot be read, the default LogoDetails is returned unchanged, with
            // no maximum size assigned here.
            if (!ac.IsOkay)
                return logoDetails;

            // Zero selects the 240 by 260 limits; every other value, including unknown ones, falls
            // through to 128 by 120.
            if (displayType == 0) // display type NE240
            {
                logoDetails.MaxLogoWidth = 240;
                logoDetails.MaxLogoHeight = 260;
            }
            else // display type NE128
            {
                logoDetails.MaxLogoWidth = 128;
                logoDetails.MaxLogoHeight = 120;
            }
            return logoDetails;
        }
    }
}
