using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Dlc;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
   /// <summary>
   /// Holds the services an operand or instruction needs in its compile unit; the static helpers
   /// get each one from a compile unit, and the caller fills the properties.
   /// </summary>
   internal class CreateDependency
   {
      public CreateDependency() { }

      /// <summary>
      /// The compile unit.
      /// </summary>
      public ICompileUnit CompileUnit { get; set; }

      /// <summary>
      /// The ident manager.
      /// </summary>
      public IIdentManager IdentManager { get; set; }

      /// <summary>
      /// The working context.
      /// </summary>
      public IWorkingContext WorkingContext { get; set; }

      /// <summary>
      /// The factory for identification data.
      /// </summary>
      public IFactoryForIdentDataEOM FactoryForIdentData { get; set; }

      /// <summary>
      /// Starts as the empty string, not null, so readers can compare it without a null check.
      /// </summary>
      private string m_parentUId = string.Empty;

      /// <summary>
      /// The Uid of the parent eom (IProgramUnitEOM)
      /// </summary>
      public string parentUId
      {
         get
         {
            return m_parentUId;
         }
         set
         {
            m_parentUId = value;
         }
      }

      /// <summary>
      /// Gets the working context for a compile unit.
      /// </summary>
      /// <param name="compileUnit">The compile unit.</param>
      /// <returns>The compile unit's working context.</returns>
      public static IWorkingContext GetWorkingContext(ICompileUnit compileUnit)
      {
         // Null is returned when there is no compile unit or it has no parent block, so callers
         // must check for null.
         if (compileUnit == null)
            return null;
         IBlock code = compileUnit.Parent;
         if (code == null)
            return null;
         return code.DlcLocater().WorkingContext;
      }

      /// <summary>
      /// Gets the ident manager for a compile unit.
      /// </summary>
      /// <param name="compileUnit">The compile unit.</param>
      /// <returns>The compile unit's ident manager.</returns>
      public static IIdentManager GetIdentManager(ICompileUnit compileUnit)
      {
         return (IIdentManager)compileUnit?.Parent?.IdentManager;
      }

      /// <summary>
      /// Gets the factory for identification data provider for a compile unit.
      /// </summary>
      /// <param name="compileUnit">The compile unit.</param>
      /// <returns>The compile unit's factory for identification data.</returns>
      public static IFactoryForIdentDataEOM GetFactoryForIdentData(ICompileUnit compileUnit)
      {
         // Returns null when any step is missing or the loaded DLC is not a provider. The flag
         // says whether this is the block's first compile unit, and the parent cast fails unless
         // the parent is a code block.
         return (GetWorkingContext(compileUnit)?.DlcManager?.LoadByDlcId<IDlc>(DlcIds.Iecpl.BlockLogic.FLDiagram.FLDServiceProviderDlc, false) as IFactoryForIdentDataEOMProvider)?.GetFactoryForIdentData(((ICodeBlock)compileUnit.Parent).CompileUnits[0] == compileUnit);
      }
   }
}
