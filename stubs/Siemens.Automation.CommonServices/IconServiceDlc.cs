// Stands in for the host framework: the icon service DLC ("Siemens.Automation.CommonServices.IconService"). The icons of the
// objects' types, which the framework reads from its own resources, are not here: an object's icon is an empty image; icons
// given are merged (the overlay drawn over the base) and greyed for real.
using System.Drawing;
using System.Drawing.Imaging;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Automation.CommonServices
{
    [DlcServiceId("Siemens.Automation.CommonServices.IconService")]
    public sealed class IconServiceDlc : IIconService, IDlc
    {
        public ImageResource GetIcon(IBrowsable browsable) => new ImageResource();

        public ImageResource GetIcon(IBrowsable browsable, IconParts iconParts, bool isOKStateAllowed) => new ImageResource();

        public ImageResource GetBaseIcon(IBrowsable browsable) => new ImageResource();

        /// <summary>The overlay drawn over the base at the base's size; where one has no image, the other.</summary>
        public ImageResource Merge(ImageResource baseIcon, ImageResource overlayIcon)
        {
            if (baseIcon == null || !baseIcon.IsValid)
            {
                return overlayIcon ?? new ImageResource();
            }
            if (overlayIcon == null || !overlayIcon.IsValid)
            {
                return baseIcon;
            }
            Bitmap merged = baseIcon.Bitmap();
            using (Graphics graphics = Graphics.FromImage(merged))
            {
                graphics.DrawImage(overlayIcon.Image, 0, 0, merged.Width, merged.Height);
            }
            return new ImageResource(merged);
        }

        /// <summary>The icon drawn in grey.</summary>
        public ImageResource GrayScale(ImageResource icon)
        {
            if (icon == null || !icon.IsValid)
            {
                return icon ?? new ImageResource();
            }
            var grey = new Bitmap(icon.Image.Width, icon.Image.Height);
            using (Graphics graphics = Graphics.FromImage(grey))
            using (var attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(new ColorMatrix(new[]
                {
                    new[] { .3f, .3f, .3f, 0f, 0f },
                    new[] { .59f, .59f, .59f, 0f, 0f },
                    new[] { .11f, .11f, .11f, 0f, 0f },
                    new[] { 0f, 0f, 0f, 1f, 0f },
                    new[] { 0f, 0f, 0f, 0f, 1f },
                }));
                graphics.DrawImage(icon.Image, new Rectangle(0, 0, grey.Width, grey.Height), 0, 0, grey.Width, grey.Height, GraphicsUnit.Pixel, attributes);
            }
            return new ImageResource(grey);
        }

        public IWorkingContext WorkingContext { get; private set; }

        public string ClassName => GetType().FullName;

        public PreDetachResults CanUnload => PreDetachResults.Allow;

        public bool Attach(IWorkingContext workingContext)
        {
            WorkingContext = workingContext;
            return workingContext != null;
        }

        public void PostAttach()
        {
        }

        public void PreDetach()
        {
        }

        public void Detach()
        {
            WorkingContext = null;
        }

        public IDlc Clone(IWorkingContext workingContext) => null;
    }
}
