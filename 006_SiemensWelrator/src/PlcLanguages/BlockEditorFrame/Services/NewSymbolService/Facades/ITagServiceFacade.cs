/*
 * Public facade that lists tag tables as ICoreObject and creates an IBLTag in a given table from
 * ITagInformation, so a table returned by GetTagTables can be passed to CreateTag.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.Facades
{
    public interface ITagServiceFacade
    {
        IBLTag CreateTag(ICoreObject tagTable, ITagInformation tagInformation);

        IEnumerable<ICoreObject> GetTagTables();
    }
}
