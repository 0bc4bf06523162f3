/*
 * Supplies global search data for failsafe objects: the browsable type descriptions, the documents
 * to update for a set of objects, and one named field of an object.
 */
using Siemens.Automation.SearchReplace.BL;
using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Editors.GlobalSearch.Interface
{
    internal interface ISafetySearchDataProvider
    {
        IEnumerable<BrowsableTypeDescription> GetBrowsableTypeDescriptions();

        IEnumerable<IDocument> GetUpdatableDocuments(IEnumerable<IFObject> fObjects);

        IField GetField(IFObject fObject, string fieldNameInDocument);        
    }
}
