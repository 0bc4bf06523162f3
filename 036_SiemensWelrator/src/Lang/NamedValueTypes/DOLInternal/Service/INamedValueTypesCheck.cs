using System.Collections.Generic;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.Service.Message;

namespace Siemens.Welrator.Lang.NamedValueTypes.DOLInternal.Service
{
    /// <summary>
    /// Gives the messages of the named value type checks of a document.
    /// </summary>
    public interface INamedValueTypesCheck
    {
        IEnumerable<INamedValueTypeMessage> GetMessages(SplDocumentId splDocumentId);
    }
}
