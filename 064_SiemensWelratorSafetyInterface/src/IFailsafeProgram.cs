using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Lang.NamedValueTypes.Interfaces;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using ICompile = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompile;

namespace Siemens.Welrator.Safety.Interface
{
   /// <summary>
   /// An instance of this interface represents a failsafe program
   /// </summary>
   public interface IFailsafeProgram
   {
      /// <summary>
      /// Knowhow to the failsafe program
      /// </summary>
      ILibraryKnowHow KnowHow { get; }

      /// <summary>
      /// IFeedbackContext for feedback to SC (T5)
      /// </summary>
      IFeedbackContext FeedbackContext { get; }

      /// <summary>
      /// Container folder with all F blocks
      /// </summary>
      IFolder BlockContainer { get; }

      /// <summary>
      /// Block for hierarchical test
      /// </summary>
      IOfflineBlockBase Block2Compile { get; }

      /// <summary>
      /// Returns true if failsafe program uses any fblocks
      /// </summary>
      bool HasUsedBlocks { get; }

      /// <summary>
      /// Returns a Dictionary of all used f blocks. Key = BlockNumber + BlockType
      /// </summary>
      IDictionary<string, IOfflineBlockBase> UsedBlocks { get; }

      /// <summary>
      /// Contains the function set, i.e. a list of function encoded as a string
      /// </summary>
      string FunctionSet { get; }

      /// <summary>
      /// Failsafe program initialization.
      /// A failsafe program's blocks are kept in context (can be retrieved and manipulated)
      ///
      /// </summary>
      /// <param name="progressbar">progress bar to report progress to</param>
      /// <param name="createPersistence">if true persistence will be recreated</param>
      bool Init(IMessageCell parentMessageCell, IFeedbackContext feedbackContext, ICompile compiler, IDomainServiceProcessState progressbar, bool createPersistence);
      /// <summary>
      /// Loads the stored compilation information; call it before Check or Compile rely on it.
      /// </summary>
      void ReadCompilationInfo();
      /// <summary>
      /// Is called before compile process starts
      /// </summary>
      /// <param name="parentMessageCell">Messages of the check process are added to this cell</param>
      /// <param name="progressbar">Is used to indicate the progess of the check process (mainly for gui)</param>
      /// <returns>true:No error occured during current check process; false: An error occured during current check process</returns>
      bool Check(IMessageCell parentMessageCell, IDomainServiceProcessState progressbar, IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeObjectFactory failsafeObjectFactory, out int errCount, out int warnCount);
      /// <summary>
      /// Compile expects Init and Check to have succeeded; the result is false on failure.
      /// </summary>
      bool Compile(ICompile compiler, IDomainServiceProcessState progressbar);
      /// <summary>
      /// Preparation that must run before Compile.
      /// </summary>
      void PreCompileSteps();
      /// <summary>
      /// Regenerates the F system blocks; returns false when the update fails.
      /// </summary>
      bool UpdateSystemBlocks();

      /// <summary>
      /// Gets the block list.
      /// </summary>
      /// <returns>List of all F-blocks</returns>
      Dictionary<string, IOfflineBlockBase> GetBlockList();

      /// <summary>
      /// Gets the block.
      /// </summary>
      /// <param name="type">Block type.</param>
      /// <param name="nr">Block number.</param>
      /// <returns>Block object.</returns>
      IOfflineBlockBase GetBlock(BlockClass type, int nr);

      /// <summary>
      /// Gets the block.
      /// </summary>
      /// <param name="type">Block type.</param>
      /// <param name="name">Block name.</param>
      /// <returns>Block object.</returns>
      IOfflineBlockBase GetBlock(BlockClass type, string name);

      /// <summary>
      /// Creates the command to open the specified block in an editor.
      /// </summary>
      /// <param name="editObject">The block to open.</param>
      /// <param name="leafInSAE">Leaf-part in the safety administration editor which should be intially displayed for editing</param>
      ICommand CreateEditCommand(ICoreObject editObject, NameObjectCollection additionalArgs, FailsafeLeaf leafInSAE = FailsafeLeaf.None, IFObject runtimegroupInfo = null);

      /// <summary>
      /// Creates the command to open a block, RT_group runtime group or the failsafe folder
      /// in an editor with preinitialized arguments
      /// </summary>
      /// <param name="editObject">F object to be shown</param>
      /// <param name="additionalArgs">Arguments for the editor (must include at least CName and EditorStrategyArgument)</param>
      /// <returns>new command for editing in the failsafe administration editor</returns>
      ICommand CreateEditCommand(IOfflineBlockBase editObject, NameObjectCollection additionalArgs);

      /// <summary>
      /// Block service used to reach the blocks of this program.
      /// </summary>
      IBlockService BlockService { get; }


      /// <summary>
      /// The F-CPU this program belongs to.
      /// </summary>
      IFCpu GetControllerTarget();

      /// <summary>
      /// Core object that holds the failsafe information of the program.
      /// </summary>
      ICoreObject GetFailsafeInfoObject();

      /// <summary>
      /// clean up
      /// </summary>
      void Dispose();
   }
}
