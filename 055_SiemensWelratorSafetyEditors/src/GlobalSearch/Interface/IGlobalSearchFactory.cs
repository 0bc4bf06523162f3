/*
 * Factory contract for the safety global search parts. It creates the data provider, the change
 * notification service and a document wrapper per failsafe object. It also creates fields for a
 * runtime group or for the safety administration editor, each under a field name in the document.
 */
using Siemens.Automation.SearchReplace.BL;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Editors.GlobalSearch.Interface
{
    internal interface IGlobalSearchFactory
    {
        ISafetySearchDataProvider CreateSafetySearchDataProvider();

        ISearchDataChangeSafetyNotificationService CreateSearchDataChangeSafetyNotificationService();

        ISafetySearchDocumentWrapper CreateFailsafeDocument(IFObject fObject);

        IField CreateRuntimegroupField(string name, string fieldNameInDocument);

        IField CreateSafetyAdministrationEditorField(string fieldNameInDocument);
    }
}
