/*
 * Declares a factory, registered under a DLC service id, that supplies the handlers for creating a
 * library version from a document and for exporting a type object as a document.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.CommonServices.Library.Support;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
    [DlcServiceId("Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion.LibraryVersionProviderFactoryDlc")]
    public interface ILibraryVersionProviderFactory
    {
        ICreateVersionFromDocumentSupport GetCreateVersionFromDocumentSupportHandler(ITypeObject typeObject);

        IExportAsDocumentSupport GetExportAsDocumentSupportHandler(ITypeObject typeObject);
    }
}
