/*
 * Manages the internal image objects and, when the project requests it, shrinks their stored
 * content just before saving. DoPrepareSave runs CompressAllImages, which walks every internal
 * image and skips OEM images, GIFs and unknown extensions. It rewrites metafile, BMP and TIFF
 * content as PNG, then scales anything larger than 1500 pixels in either dimension down to fit.
 * Each step writes the new bytes to GenuineContent and clears Image. An exception anywhere is
 * logged and ends the pass for the remaining images.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Project;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    [UtahManager]
    [UtahLocal]
    [Startup(ProjectTargets.Project, StartupAttribute.StartupOptions.RegisterRuntimeSettings | StartupAttribute.StartupOptions.LoadRuntimeSettings)]
    public class InternalImageManager : HmiObjectManager
    {
        /// <summary>
        /// This is the bounding box for the resize: an image exceeding either dimension is scaled
        /// to fit inside it with its aspect ratio kept.
        /// </summary>
        static readonly Size COMPRESS_IMAGE_MAX_SIZE = new Size(1500, 1500);

        public InternalImageManager()
            : base(typeof(HmiInternalImage))
        {
        }

        public override void AddFolderInformation(IFolderInfo folderInfo)
        {
            // Under the localized language folder, internal images get their own project folder
            // with order 1 and an empty name.
            if (folderInfo.Id.HmiType == TypeResolver.TextLanguage && folderInfo.Id.SubId == (int)SubIds.Localized)
            {
                folderInfo.AddFolder(TypeResolver.TextInternalImage, 1, FolderTypes.Project, "", false);
            }
            if (folderInfo.Id.HmiType == TypeResolver.TextInternalImage)
            {
                folderInfo.AddType(TypeResolver.TextInternalImage);
            }
        }

        protected override AsyncState DoPrepareSave()
        {
            IHmiProject proj = this.Context.Project as IHmiProject;
            // Compression runs only while the project flag is set. The flag is reset afterwards,
            // so later saves skip it until it is set again; the base save preparation then sees
            // the compressed content.
            if (proj != null && proj.IsCompressImages)
            {
                CompressAllImages();
                proj.IsCompressImages = false;
            }
            return base.DoPrepareSave();
        }

        private void CompressAllImages() 
        {
            try
            {
                List<HmiInternalImage> allImages = GetHmiObjectCollection().OfType<HmiInternalImage>().ToList();  //get all images list
                // OfType keeps only internal images, and an empty project ends the pass at once.
                if (allImages == null || allImages.Count == 0) return;

                foreach (HmiInternalImage img in allImages)
                {
                    // OEM images keep their original bytes and extension untouched.
                    if (img.ImageType != ImageTypeEnum.Oem)    //do NOT compress OEM images
                    {
                        System.Drawing.Imaging.ImageFormat imgFormat = GetImageFormat(img.FileExtension);   //Get image format
                        if (imgFormat == null || imgFormat == ImageFormat.Gif) continue;    //For GIF animation image, do not compress it.

                        // The content conversion runs first; imgFormat is then taken again from the
                        // extension, so a converted BMP is saved as PNG by the resize.
                        CompressImageByContentIfNeeded(img, imgFormat);
                        imgFormat = GetImageFormat(img.FileExtension);

                        //if image size is bigger than certain size, perform compression by resizing the image.
                        if (img.Image.Width > COMPRESS_IMAGE_MAX_SIZE.Width || img.Image.Height > COMPRESS_IMAGE_MAX_SIZE.Height)
                        {
                            CompressImageBySize(img, imgFormat);
                        }
                    }
                }
            }
            catch (Exception e)  //maybe DivideByZeroException, ArgumentException or OutOfMemoryException
            {
                ErrorService.AddMessageToLogFile(this, e);
            }
        }

        private void CompressImageBySize(HmiInternalImage img, ImageFormat imgFormat)
        {
            //scaledImage缩放比例：如果原图比最大限制COMPRESS_IMAGE_MAX_SIZE宽度大，则按照最大限制宽度进行压缩；高度的压缩原理相同。
            double widthScale = (double)COMPRESS_IMAGE_MAX_SIZE.Width / (double)img.Image.Width;
            double heightScale = (double)COMPRESS_IMAGE_MAX_SIZE.Height / (double)img.Image.Height;
            // The smaller ratio wins, so both sides fit. Example: 3000x2000 gives ratios 0.5 and
            // 0.75, so the scale is 0.5 and the result is 1500x1000. For 1600x4000 the ratios are
            // 0.9375 and 0.375, giving 600x1500.
            double scale = Math.Min(widthScale, heightScale);

            //计算缩放后的宽度和高度：
            int scaledWidth = (int)Math.Round(img.Image.Width * scale, MidpointRounding.AwayFromZero);
            int scaledHeight = (int)Math.Round(img.Image.Height * scale, MidpointRounding.AwayFromZero);

            //进行实际的压缩：
            Bitmap scaledImage = img.GetInternalRuntimeImage(new Size(scaledWidth, scaledHeight), 0, null);  //压缩图片，相当于对Bitmap对象进行Scale
            using (MemoryStream ms = new MemoryStream())
            {
                // The bytes are written in the format derived from the current extension, so JPEG
                // stays JPEG and PNG stays PNG.
                scaledImage.Save(ms, imgFormat);
                img.GenuineContent = ms.ToArray();   //压缩后图片保存成image.GenuineContent
                img.Image = null;  //上述操作后：不清除image.Image，则对象中的内容就是原先压缩前的内容；清除image.Image对象，此时image.GenuineContent就含有了压缩后的内容，而image.Image是正确的。
            }
        }

        private void CompressImageByContentIfNeeded(HmiInternalImage img, ImageFormat imgFormat)
        {
            //修复PCT-3534问题——BUG描述：离线图片有元文件，重新rebuild，图片丢失。
            //在某文件后缀是.emf，而实际内容不是EMF，而是PNG，通过此处转换，存储的路径是：Text Library/Images，运行时不会显示图片，修改后Text Library下有imagefile文件夹，下面有PNG及Bmp
            if (imgFormat == ImageFormat.Wmf || imgFormat == ImageFormat.Emf || imgFormat == ImageFormat.Bmp || imgFormat == ImageFormat.Tiff)
            {
                // Only metafile, BMP and TIFF formats are rewritten. The bytes are decoded through
                // Image and re-encoded as PNG, so an ".emf" entry whose bytes are really PNG ends
                // up with matching content and extension.
                using (MemoryStream ms = new MemoryStream())
                {
                    img.Image.Save(ms, System.Drawing.Imaging.ImageFormat.Png);   //从GenuineContent字节流的实际格式转换为PNG格式（离线图片有Emf，WMF格式）
                    img.GenuineContent = ms.ToArray();
                    img.FileExtension = ".png";   //文件扩展名也要改成.png，否则引用此离线图片的硬键会运行时报错。
                    img.Image = null;  //上述操作后，如果不清除image.Image对象，不会使image.GenuineContent有正确的缩放后的数据；当清除image.Image对象，此时image.GenuineContent就含有了缩放后的正确的内容，而image.Image是null的。
                }
            }
        }

        private ImageFormat GetImageFormat(string fileExtension)
        {
            ImageFormat imgFormat = null;
            // Matching ignores case, so ".PNG" and ".png" both give Png. The extension must not be
            // null, because ToLowerInvariant is called on it.
            switch (fileExtension.ToLowerInvariant())
            {
                case ".png":
                    imgFormat = ImageFormat.Png;
                    break;
                case ".jpg":
                case ".jpeg":
                    imgFormat = ImageFormat.Jpeg;
                    break;
                case ".gif":
                    imgFormat = ImageFormat.Gif;
                    break;
                case ".ico":
                    imgFormat = ImageFormat.Icon;
                    break;
                case ".bmp":
                    imgFormat = ImageFormat.Bmp;
                    break;
                case ".tif":
                case ".tiff":
                    imgFormat = ImageFormat.Tiff;
                    break;
                case ".emf":
                    imgFormat = ImageFormat.Emf;
                    break;
                case ".wmf":
                    imgFormat = ImageFormat.Wmf;
                    break;
                default:
                    // An unknown extension yields null, which CompressAllImages treats as a signal
                    // to leave that image alone.
                    return null;
            }
            return imgFormat;
        }
    }
}
