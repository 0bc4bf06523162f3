namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    #region Using Directives

    using System.Collections.Generic;
    using System.Drawing;
    using Siemens.Automation.Basics;
    using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Controls;

    #endregion

    /// <summary>
    /// ImageSequence interface
    /// </summary>
    public interface IImageSequence
    {
        /// <summary>
        /// Gets the current image to be set.
        /// </summary>
        ImageResource CurrentImage { get; }

        /// <summary>
        /// Gets the size.
        /// </summary>
        Size Size { get; }

        /// <summary>
        /// Gets or sets a value indicating whether RoundTrip is active.
        /// </summary>
        bool RoundTrip { get; set; }

        /// <summary>
        /// Sets the images.
        /// </summary>
        /// <param name="images">The images.</param>
        void SetImages(IList<ImageResource> images);

        /// <summary>
        /// Sets the image.
        /// </summary>
        /// <param name="image">The image.</param>
        void SetImage(ImageResource image);

        /// <summary>
        /// Draws the image.
        /// </summary>
        /// <param name="graphics">The graphics.</param>
        /// <param name="point">The point.</param>
        void DrawImage(IGraphics graphics, Point point);

        /// <summary>
        /// Steps forward to the next image.
        /// </summary>
        void Step();
    }
}
