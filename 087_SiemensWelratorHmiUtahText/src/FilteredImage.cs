namespace Siemens.Welrator.Hmi.Utah.Text;
using System;
using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Helpers;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;
using Siemens.Welrator.Hmi.Utah.Framework;
using Common.Base;
using GraphX;

/// <summary>
/// Keeps a source image together with the device and dithering settings needed to turn it into a
/// runtime bitmap, and owns that image until disposed.
/// </summary>
public class FilteredImage :
    IUtahSerializable,
    IFilteredImage,
    IDisposable
{
    private Type deviceType;
    private Guid deviceId = Guid.Empty;
    private DitherMode ditherMode = DitherMode.ErrorDiffusion;
    private Image? image;
    private bool antiAliasFilter;

    public FilteredImage(Image? image, Type deviceType,
                         Guid deviceId, DitherMode ditherMode,
                         bool antiAliasFilter)
    {
        this.image = image;
        this.deviceType = deviceType;
        this.deviceId = deviceId;
        this.ditherMode = ditherMode;
        this.antiAliasFilter = antiAliasFilter;
    }

    /// <summary>
    /// Restores the fields written by GetObjectData; the key names must match exactly or the
    /// lookups will not find their values.
    /// </summary>
    private FilteredImage(UtahSerializationInfo info)
    {
        this.deviceType = Common.Base.TypeResolver.Resolve((string)info.GetString("DeviceType")!)!;
        this.deviceId = (Guid)info.GetValue("DeviceId", typeof(Guid))!;
        this.ditherMode = (DitherMode)info.GetValue("DitherMode", typeof(DitherMode))!;
        this.antiAliasFilter = info.GetBoolean("AntiAliasFilter");

        // The image is stored as a byte array and rebuilt here, so the restored instance holds its
        // own image object.
        var imageBytes = (byte[])info.GetValue("Image", typeof(byte[]))!;
        this.image = MetafileUtils.ImageFromByteArray(imageBytes);
    }


    void IUtahSerializable.GetObjectData(
        UtahSerializationInfo info)
    {
        // The type is stored by assembly-qualified name and resolved by name on load, so renaming
        // or moving the device type breaks existing data.
        info.AddValue("DeviceType", deviceType.AssemblyQualifiedName);
        info.AddValue("DeviceId", ref this.deviceId);
        info.AddValue("DitherMode", ref this.ditherMode);
        info.AddValue("AntiAliasFilter", antiAliasFilter);
        var imageBytes = MetafileUtils.ImageToByteArray(image, null)!;
        info.AddValue("Image", ref imageBytes);
    }

    /// <summary>
    /// It gets the requested processed image.
    ///
    /// This also works with animations.
    /// </summary>
    /// <param name="runtimeSize">Size where the image should be incorporated.</param>
    /// <param name="backColor">
    /// The back color of the image. In runtime every image has this color as background.
    /// </param>
    /// <param name="useTransparency">Indicate if transparency should be used or not. </param>
    /// <param name="useAnimation">Indicates if an animated image should be returned as it is.</param>
    /// <param name="rotation">if it is rotated.</param>
    /// <param name="printerType">Printer type whose capabilities are used for the conversion.</param>
    /// <returns>The runtime image .</returns>
    public Bitmap? GetRuntimeImage(Size runtimeSize,
                                   Color backColor,
                                   bool useTransparency,
                                   bool useAnimation,
                                   ImageRotation rotation,
                                   Type printerType)
    {
        if (image == null)
        {
            return null;
        }

        // Animated bitmaps are returned unconverted and as the held instance itself, so a caller
        // that disposes the result also disposes this object's image.
        if (useAnimation && image is Bitmap animatedImage && ImageAnimator.CanAnimate(animatedImage))
        {
            return animatedImage;
        }

        IColorService colorService = (IColorService)((IServiceProvider)UtahApplication.MainProjectContext).GetService(typeof(IColorService))!;
        var capabilities = Siemens.Welrator.Hmi.Utah.GraphX.PrinterCapabilitiesFactory.GetCapabilities(printerType);
        var dest = colorService.ConvertToRuntimeImage(
            deviceType,
            capabilities,
            image, runtimeSize, backColor, useTransparency,
            rotation, ditherMode, antiAliasFilter, true);

        // For an animated source that was not passed through above, the converted frame is
        // stretched again to exactly runtimeSize.
        if (ImageAnimator.CanAnimate(image))
        {
            return ImageHelper.StretchImage(dest, runtimeSize);
        }

        return dest;
    }

    public DitherMode DitherMode => ditherMode;

    public bool UseAntiAliasFilter => antiAliasFilter;

    public void Dispose()
    {
        if (image != null)
        {
            image.Dispose();
            // Clearing the field makes a second Dispose a no-op and makes GetRuntimeImage return
            // null afterwards.
            image = null;
        }
    }
}
