/*
 * Holds a block's compile unit collection while an import runs. The constructor captures the
 * collection from the block, and Dispose drops the reference.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.Lang.Model.Export.Import;
using Siemens.Welrator.Lang.Model.Misc;
using Siemens.Welrator.Lang.Model.Structures;
using System;
using System.Xml.Schema;
using Siemens.Welrator.Lang.Model.Export;
using Siemens.Welrator.Lang.Model.XmlLanguageService.Exchange;
using Siemens.Welrator.Lang.Model.XmlLanguageService.Exchange.Diag;
using Siemens.Welrator.PlcLanguages.ErrorDiagnostics.LegacyAdapter;
using Siemens.Welrator.PlcLanguages.Utilities.ErrorBuffer;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    #region ImportContext class

    class ImportContext : IDisposable
   {
      #region Internal methods

      public ImportContext(IBlock block)
      {
         // The reference is read once here and never refreshed.
         m_CompileUnitCollection = block.CompileUnits;
      }

      #endregion Internal methods

      #region Internal properties

      public ICompileUnitCollection CompileUnits { get { return m_CompileUnitCollection; } }

      #endregion Internal properties

      #region IDisposable Members

      public void Dispose()
      {
         // After disposal CompileUnits returns null, so the context must not be used after
         // Dispose.
         m_CompileUnitCollection = null;
      }

      #endregion

      #region Class fields

      private ICompileUnitCollection m_CompileUnitCollection;

      #endregion Class fields
   }

   #endregion ImportContext class

}
