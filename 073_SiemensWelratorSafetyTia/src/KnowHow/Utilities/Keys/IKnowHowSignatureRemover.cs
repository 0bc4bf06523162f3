/*
 * Declares one call that returns the unsigned content for a file, given by its path.
 */
namespace Siemens.Welrator.Safety.Tia.KnowHow.Utilities.Keys
{
    using System.IO;
    using System.Xml;
    using Siemens.Welrator.Safety.Tia.KnowHow.Utilities;
    using Siemens.Welrator.Safety.Tia.KnowHow.Utilities.Keys;
    using System.Linq;
    using Siemens.Automation.Basics.FileService;

    public interface IKnowHowSignatureRemover
    {
        string GetUnsignedContent(FilePath filePath);
    }
}
