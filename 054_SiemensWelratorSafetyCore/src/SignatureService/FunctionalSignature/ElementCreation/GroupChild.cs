using System.Xml.Serialization;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
    /// <summary>
    /// Base class for list items which contains all elements of FunctionalSignature
    /// </summary>
    public class GroupChild : IGroupChild
    {

    }
}
