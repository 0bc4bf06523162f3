/*
 * Public source of a tag's values as a dictionary of objects keyed by string.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Facades
{
    public interface ITagInformation
    {
        IDictionary<string, object> GetValues();
    }
}
