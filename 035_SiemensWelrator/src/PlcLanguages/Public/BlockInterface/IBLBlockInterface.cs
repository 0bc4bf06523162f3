using System;

using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
   /// <summary>
   /// Encapsules the script edtiot blockinterface.
   /// Use IBlockInterface.Serviceprovider to get this service
   /// </summary>
   [PublicUse]
   public interface IBLBlockInterface : IServiceProvider
   {

      #region Initialization
      /// <summary>
      /// Returns true if the block interface is initialized
      /// </summary>
      bool IsInitialized { get; }
      /// <summary>
      /// Gets or sets the feedback context, used by the CompileUnit during compiling
      /// </summary>
      IFeedbackContext EditorFeedbackContext { get; set; }
      #endregion

      /// <summary>
      /// Get the compiled Typelibraray ID for the block, is set after successful compilation otherwise 0.
      /// </summary>
      uint TypeRId { get; }

      /// <summary>
      /// Creates a new structural view on the block interface
      /// </summary>
      /// <param name="elements"></param>
      /// <returns></returns>
      IMemberStructuralView CreateStructuralView(ViewElements elements = ViewElements.AllStructuralElements);

      /// <summary>
      /// Creates a new data view on the block interface
      /// </summary>
      /// <param name="elements"></param>
      /// <returns></returns>
      IMemberDataView CreateDataView(ViewElements elements = ViewElements.AllStructuralElements);

      ///<summary>
      /// The block memory layout
      ///</summary>
      IBlockMemoryLayout BlockMemoryLayout { get; }

      /// <summary>
      /// Provides a look up mechanism to retreive managed access members from the interface.
      /// </summary>
      /// <param name="path">The path you want to search in the block members list</param>
      /// <returns>An IMember interface if the access search was successful or null otherwise</returns>
      IAccessLookupResult Lookup(AccessPath path);

      /// <summary>
      /// Provides a compiling mechanism for block interfaces.
      /// 
      /// The method will validate the outline (offset validatity, member structures)
      /// of the block, check for shadow variables, forbidden types and external
      /// type updates that are needed.
      /// 
      /// The result is a serialized type description (s7 typelibrary language) which can then
      /// be used at communication controls (TC_COMM) to match the server API ids.
      /// </summary>
      /// <param name="updateDependencies">Whether you want to "update" external types if they're out of date.</param>
      /// <returns>The result code of the compilation</returns>
      CompileResult Compile(bool updateDependencies = false);

      /// <summary>
      /// This method calculates a complete set of offsets for the current block interface.
      /// 
      /// This method forces a reorder of the variables, 
      /// thus it will cause additional overhead compared to the @see BlockInterface.CompileBlockInterface method.
      /// 
      /// Note! 
      /// This method shoulf ONLY be used for error fixes for FAILSAFE in STOP_ERROR. 
      /// </summary>
      /// <returns></returns>
      Boolean CalculateOffsets();


      /// <summary>
      /// Updates all types which are used in the block interface.
      /// </summary>
      /// <returns>Whether the compilation succeeded.</returns>
      Boolean RevalidateExternalTypes();


      #region Operand adaption
      /// <summary>
      /// Updates block specific ident infos. 
      /// The new operand infos MUST correspond to the current member infos.
      /// </summary>
      /// <param name="operandUpdateInfos">new operand infos that MUST correspond to the current member infos. 
      /// If the given operandUpdateInfos list is empty, no adaption will process.</param>
      /// <returns>True if some ident infos were updated.</returns>
      Boolean AdaptIdents(System.Collections.Generic.IList<Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow.OperandUpdateInfo> operandUpdateInfos);
      #endregion

   }
}
