using System.IO;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Security
{
    /// <summary>
    /// A file embedded in the part's assembly, opened as a stream.
    /// </summary>
    internal interface IHwcnEmbeddedResourceFile
    {
        Stream CreateResourceStream();
    }
}
