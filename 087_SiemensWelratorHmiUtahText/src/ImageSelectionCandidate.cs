using System.Drawing;
using Siemens.Welrator.Hmi.Utah.Common.Services;

namespace Siemens.Welrator.Hmi.Utah.Text
{
    /// <summary>
    /// Base class for Image Candidates
    /// </summary>
    public abstract class ImageCandidate
    {
        /// <summary>
        /// name of languages to which this candidate belongs
        /// </summary>
        public abstract string LanguageName { get; }        
    }

    /// <summary>
    /// File Image Candidate for given language
    /// </summary>
    public class ImageFromFileCandidate : ImageCandidate
    {
        private string languageName;
        private string filePath;
        private string bmpFilePath;
        /// <summary>
        /// Defaults to false unless the four-argument constructor sets it.
        /// </summary>
        private bool supportGif = false;

        /// <summary>
        /// Constructor for ImageFromFileCandidate
        /// </summary>
        /// <param name="languageName">language name</param>
        /// <param name="filePath">full path to the file where image is located</param>
        /// <param name="bmpFilePath">path to the runtime file</param>
        public ImageFromFileCandidate(string languageName, string filePath, string bmpFilePath)
        {
            this.languageName = languageName;
            this.filePath = filePath;
            this.bmpFilePath = bmpFilePath;
        }

        /// <summary>
        /// Constructor for ImageFromFileCandidate
        /// </summary>
        /// <param name="languageName">language name</param>
        /// <param name="filePath">full path to the file where image is located</param>
        /// <param name="bmpFilePath">path to the runtime file</param>
        /// <param name="supportGif">support gif image or not</param>
        public ImageFromFileCandidate(string languageName, string filePath, string bmpFilePath, bool supportGif = false)
        {
            this.languageName = languageName;
            this.filePath = filePath;
            this.bmpFilePath = bmpFilePath;
            this.supportGif = supportGif;
        }

        /// <summary>
        /// Language name
        /// </summary>
        public override string LanguageName
        {
            get { return this.languageName; }
        }
        /// <summary>
        /// path to the file where image is located
        /// </summary>
        public string FilePath
        {
            get { return this.filePath; }
        }
        /// <summary>
        /// path to the runtime file
        /// </summary>
        public string BmpFilePath
        {
            get { return this.bmpFilePath; }
        }

        /// <summary>
        /// support for gif image format
        /// </summary>
        public bool SupportGif => this.supportGif;
    }

    /// <summary>
    /// Image based candidate for given language
    /// </summary>
    public class ImageFromImageCandidate : ImageCandidate
    {
        private string languageName;
        /// <summary>
        /// The image is held by reference. This class neither copies nor disposes it.
        /// </summary>
        private Image image;

        /// <summary>
        /// Constructor for ImageFromImageCandidate
        /// </summary>
        /// <param name="languageName">language name</param>
        /// <param name="image">image filling given language</param>
        public ImageFromImageCandidate(string languageName, Image image)
        {
            this.languageName = languageName;
            this.image = image;
        }

        /// <summary>
        /// Language name
        /// </summary>
        public override string LanguageName
        {
            get { return this.languageName; }
        }
        /// <summary>
        /// Image to be used for given language
        /// </summary>
        public Image Image
        {
            get
            {
                return this.image;
            }
        }
    }

    /// <summary>
    /// Parameter based candidate to fill given language
    /// </summary>
    public class ImageFromParams : ImageCandidate
    {
        private string languageName;
        private byte[] genuineContent;
        private Image image;
        private ImageTypeEnum imageType;
        /// <summary>
        /// Starts empty, but the constructor assigns the value as given, which may be null.
        /// </summary>
        private string fileExtension = string.Empty;
        private DitherMode ditherMode;
        private bool smoothness;

        /// <summary>
        /// Constructing ImageFromParams
        /// </summary>
        /// <param name="languageName">language name to which image is related</param>
        /// <param name="genuineContent">byte array containing the image for given language</param>
        /// <param name="image">filling image</param>
        /// <param name="imageType">type of image</param>
        /// <param name="fileExtension">image file extension</param>
        /// <param name="ditherMode">dither mode when converting from 32 bit to 8 bit</param>
        /// <param name="smoothness">gif Smoothness mode when converting from 32 bit to 8 bit</param>
        public ImageFromParams(string languageName, byte[] genuineContent, Image image, ImageTypeEnum imageType, string fileExtension, DitherMode ditherMode, bool smoothness)
        {
            this.languageName = languageName;
            this.genuineContent = genuineContent;
            this.image = image;
            this.imageType = imageType;
            this.fileExtension = fileExtension;
            this.ditherMode = ditherMode;
            this.smoothness = smoothness;
        }

        /// <summary>
        /// language name to which image is related
        /// </summary>
        public override string LanguageName
        {
            get { return this.languageName; }
        }
        /// <summary>
        /// byte array containing the image for given language
        /// </summary>
        public byte[] GenuineContent
        {
            get { return this.genuineContent; }
        }
        /// <summary>
        /// filling image
        /// </summary>
        public Image Image
        {
            get { return this.image; }
        }
        /// <summary>
        /// image type
        /// </summary>
        public ImageTypeEnum ImageType
        {
            get { return this.imageType; }
        }
        /// <summary>
        /// image file extension
        /// </summary>
        public string FileExtension
        {
            get { return this.fileExtension; }
        }
        /// <summary>
        /// dither mode when converting from 32 bit to 8 bit
        /// </summary>
        public DitherMode DitherMode
        {
            get { return this.ditherMode; }
        }
        /// <summary>
        /// gif Smoothness mode when converting from 32 bit to 8 bit
        /// </summary>
        public bool Smoothness => this.smoothness;
    }
}
