using System;

namespace Siemens.Welrator.Lang.BlockInterface.ExportImport
{
  internal interface ILibraryImporterDataUpdater
  {
    /// <summary>
    /// The comments show that other callers depend on this signature, so only optional arguments
    /// may be added.
    /// </summary>
    void SetLibraryData(IDeclaration decl, bool isOB = false); //do not add argument, only optional changes to a record
    void SetLongFunctionData(IDeclaration decl, Guid trackingGuid); //do not add argument, only optional changes to a record
  }
}
