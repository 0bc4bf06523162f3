/*
 * Hooks into the workflow that creates a system library. Each library file is handled together
 * with its directory and library name, and a closing step receives the resource manager. Helpers
 * read a library name from a project XML document, classify fully qualified names and compare
 * display version strings.
 */
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.Lang.Library.SystemLibrary.DOL.LibraryContentService;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
  interface IDocumentLibraryServiceCreateSysLibWorkflowIntegration
  {
    Result HandleLibraryFile(IFileInfoWrapper fileInfo, string libraryDirectory, string libraryName);

    Result DoAfterAllLibraryFilesAreHandled(ILCSResourceManagerPrivate lcsResourceManager);

    string GetLibraryName(SecureXmlDocument libProj);

    bool IsExternalElement(string fullyQualifiedName);

    bool DisplayVersionsAreEqual(string left, string right);
  }
}
