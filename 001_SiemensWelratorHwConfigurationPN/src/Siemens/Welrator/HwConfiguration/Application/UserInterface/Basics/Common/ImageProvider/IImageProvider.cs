namespace Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics.Common.ImageProvider
{
    using Siemens.Welrator.HwConfiguration.Basics.Meta;

    /// <summary>Gives the picture of a configuration object type for one image section ("Preview", "Simplified" ...).</summary>
    public interface IImageProvider
    {
        /// <summary>The image, or null when the type has none for that section.</summary>
        object GetConfigObjectImage(IConfigObjectTypeInfo configObjectType, string section);
    }
}
