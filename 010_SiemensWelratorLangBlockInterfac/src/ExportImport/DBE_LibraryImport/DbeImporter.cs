/*
 * Imports interface data for one block into that block's declaration and reports whether it
 * succeeded. Inside a single storage transaction it sets the FB static-section flag where it
 * applies, runs Import and marks the memory layout as fixed. After the transaction it forwards the
 * declaration's stored errors, calculates offsets and logs a failure if no offsets result. The
 * result is true only if nothing was logged during this call, because the error flag is cleared at
 * the start.
 */
namespace Siemens.Welrator.Lang.BlockInterface.ExportImport.DBE_LibraryImport
{
  using System;
  using System.Diagnostics.CodeAnalysis;
  using Automation.Basics;
  using Common;
  using Core;
  using Core.Storage;
  using DOLInternal.DbeImport;
  using Model.Structures;
  using PlcLanguages.BlockLogic;
  using Types.DOLExternal.MemberService.Startvalue;

  [ExcludeFromCodeCoverage]
  internal class DbeImporter : DbeImporterBase, IDbeImporter
  {
    public bool ImportAXBlock(IIECPLObject block, IBlockInformation blockInformation)
    {
      if (block == null)
        throw new ArgumentNullException(nameof (block));
      if (blockInformation == null)
        throw new ArgumentNullException(nameof (blockInformation));
      this.m_ErrorLogged = false;
      IDeclaration decl = (IDeclaration) (object) block.BlockInterface;
      IStorageManager storageManager = decl.StorageManager;
      using (((IDeclarationStorage) decl).Transaction())
      {
        this.SetSpecialOffsetFlagForFbStaticSection(decl);
        this.Import(decl, blockInformation, null);
        ((IDeclarationBuilder) decl).Set(InterfaceState.FixedMemoryLayout, true);
      }
      this.ReportErrors(decl);
      decl.ServiceProvider.OffsetCalculator.CalculateOffsets(decl, null);
      if (!decl.HasOffsets)
        this.LogError("MsgOffsetCreationFailure", "");
      // Keeps the storage manager taken before the transaction reachable until offsets have been
      // calculated.
      GC.KeepAlive((object) storageManager);
      return !this.m_ErrorLogged;
    }
  }
}
