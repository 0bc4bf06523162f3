/*
 * Constants for the user-defined logo page: display resolutions for two CPU classes, bitmap values
 * (planes, bit depth, compression), checksum length, attribute and text keys, a file-dialog filter
 * and help IDs.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.FrontPanelDisplay
{
    internal static class UserDefinedLogoPageConstants
    {
        internal const string c_LogoKey = "PreviewLogo";

        internal const double c_FixedRgbFactor = 4.0476;    // NOSONAR

        /// <summary>
        /// Largest value one byte can hold, the upper bound for a color component.
        /// </summary>
        internal const ushort c_MaxRgb = 255;

        /// <summary>
        /// Display sizes are 240 by 260 for the high-end class and 128 by 120 for the low-end
        /// class.
        /// </summary>
        internal const ushort c_HighEndCpuResolutionX = 240;

        internal const ushort c_HighEndCpuResolutionY = 260;

        internal const ushort c_LowEndCpuResolutionX = 128;

        internal const ushort c_LowEndCpuResolutionY = 120;

        /// <summary>
        /// Checksum size in bytes, which is 32 bits at the c_BitsPerByte value of 8.
        /// </summary>
        internal const ushort c_CheckSumByteLength = 4;

        internal const ushort c_ImagePlanes = 1;

        /// <summary>
        /// These values must agree: 8 bits per pixel divided by 8 bits per byte gives 1 byte per
        /// pixel, so changing one without the others leaves them inconsistent.
        /// </summary>
        internal const ushort c_BitsPerPixel = 8;

        internal const ushort c_BytesPerPixel = 1;

        internal const ushort c_CompressionAlgorithm = 0;

        internal const ushort c_BitsPerByte = 8;

        internal const string c_CompanyLogo = "CompanyLogo";

        internal const string c_LargeDisplayBlankFrame = "LargeDisplayBlankFrame";

        internal const string c_SmallDisplayBlankFrame = "SmallDisplayBlankFrame";

        internal const string c_CompanyLogoCheckSum = "CompanyLogoCheckSum";

        /// <summary>
        /// File-dialog filter made of description and pattern pairs separated by '|': one entry for
        /// bmp, jpg, gif and png files and one for all files.
        /// </summary>
        internal const string c_ImageFilter = @"Image Files (*.bmp;*.jpg;*.gif;*.png)|*.BMP;*.JPG;*.GIF;*.PNG|All files (*.*)|*.*"; //NOSONAR

        internal const string c_IsUserDefinedLogoEnabled = "IsUserDefinedLogoEnabled";

        internal const string c_ImagePlanesAttribute = "ImagePlanes";

        internal const string c_BitsPerPixelAttribute = "BitsPerPixel";

        internal const string c_BytesPerPixelAttribute = "BytesPerPixel";

        internal const string c_DisplayTypeAttribute = "DisplayType";

        internal const string c_CompressionAlgorithmAttribute = "CompressionAlgorithm";

        internal const string c_StretchLogo = "StretchLogo";

        internal const string c_OriginalLogo = "OriginalLogo";

        /// <summary>
        /// Values from here to c_BackGroundColorText share the Text_ prefix, except
        /// c_PeOnlineServiceId, which is a dotted service identifier.
        /// </summary>
        internal const string c_HighEndCpuResolution = "Text_HighEndCpuResolution";

        internal const string c_LowEndCpuResolution = "Text_LowEndCpuResolution";

        internal const string c_UserdefinedLogoPrompt = "Text_UserdefinedLogoPrompt";

        internal const string c_PeOnlineServiceId = "Siemens.Automation.DomainServices.OnlineService";

        internal const string c_Resolution = "Text_Resolution";

        internal const string c_UploadFile = "Text_UploadImageFile";

        internal const string c_Preview = "Text_Preview";

        internal const string c_StretchLogoText = "Text_StretchLogo";

        internal const string c_BackGroundColorText = "Text_BackgroundColor";

        /// <summary>
        /// The help IDs are consecutive integers from 4746 to 4751, one for each page element named
        /// by its constant.
        /// </summary>
        internal const int c_HelpIdUserDefinedLogo = 4746;

        internal const int c_HelpIdStretchLogo = 4747;

        internal const int c_HelpIdResolution = 4748;

        internal const int c_HelpIdBackGroundColor = 4749;

        internal const int c_HelpIdBrowseFileToUpload = 4750;

        internal const int c_HelpIdPreview = 4751;
    }
}
