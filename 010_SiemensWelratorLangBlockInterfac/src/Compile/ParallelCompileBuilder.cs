/*
 * Compiles a block interface through the S7 plus builder path with type info generation switched
 * off, and GenerateOutput throws NotSupportedException. The public Compile validates the source
 * block of an instance DB. It then runs the private Compile inside a build context, flushes dirty
 * XML parts and returns the result. Any exception is wrapped in a BlockInterfaceException that
 * names the declaration and its PLC. The private Compile runs the pre-compile checks, does
 * synchronization and offset work, runs the post-compile checks and validates values, then tidies
 * the messages.
 */
using System;
using Siemens.Welrator.Lang.BlockInterface.Common;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile
{
  internal class ParallelCompileBuilder : PlusBlockInterfaceBuilder
  {
    #region ctor
    public ParallelCompileBuilder(IService service) : base(service, false)
    {
    }
    #endregion

    #region Overrides of BlockInterfaceBuilder

    internal override void GenerateOutput(CompileResult result)
    {
      throw new NotSupportedException();
    }

    #endregion

    #region Overrides of BlockInterfaceBuilder
    #region Methods
    /// <summary>
    /// Compiles all <see cref="ITypeData"/> in <see cref="BlockInterfaceBuilder.Declaration"/>.
    /// </summary>
    /// <param name="updateDependencies">true, when dependent blocks should be updated, false when not.</param>
    public override CompileResult Compile(bool updateDependencies)
    {
      try
      {
        var result = new CompileResult(new ErrorCollection());
        // If source block validation fails, no compile runs, but dirty XML parts are still flushed
        // and the result keeps the messages the validation added.
        if (ValidateSourceBlockOfIDB(Declaration, result.Messages))
        {
          using (BlockInterfaceContext.InsideBuild())
          {
            this.Compile(updateDependencies, result);
          }
        }

        StorageManager.FlushDirtyXmlParts();
        return result;
      }
      catch (Exception ex)
      {
        // Under unit tests the wrapper message also embeds the inner exception's message and stack
        // trace.
        if (BlockInterfaceContext.NUnitTest)
        {
          throw new BlockInterfaceException(Declaration + "/" + Declaration.PLC.Name + ": unhandled exception occurred in Compile" + "\n" + ex.Message + "\n" + ex.StackTrace, ex);
        }
        throw new BlockInterfaceException(Declaration + "/" + Declaration.PLC.Name + ": unhandled exception occurred in Compile", ex);
      }
    }

    private void Compile(bool updateDependencies, CompileResult result)
    {
      // Errors from the pre-compile checks skip alarm synchronization, the synchronization
      // extensions and offset calculation. The post-compile checks and value validation below
      // still run.
      PreCompileChecks(updateDependencies, result, true);

      if (!result.HasErrors)
      {
        if (Declaration.IsDB)
        {
          SynchronizeAlarms();
        }

        var srcDeclaration = Utilities.GetSourceDeclaration(Declaration);
        if (srcDeclaration != null)
        {
          var extensionManager = srcDeclaration.GetExtensionManager();
          extensionManager.ExecuteDatablockSynchronizationExtensions(Declaration.CoreObject);
        }

        FixStructureModifiedAtIDBofType(Declaration);
        CalculateOffsets(result);
      }

      PostCompileChecks(result);
      Declaration.ValueAccess.ValidateValues(result, false, true);

      int clientError = CollectNumberOfClientErrors(result);
      // Set client error messages are removed only when client errors were counted and the
      // declaration also stores a client error on its type property.
      if (clientError != 0 && (object) Declaration.ErrorStore.GetError(Core.ErrorStore.ClientError, MemberProperty.Type) != null)
      {
        RemoveSetClientError(result.Messages);
      }

      if (result.HasErrors)
      {
        // When any error is present, the results gathered so far are reset, and the messages are
        // kept.
        result.ResetResults();
      }

      foreach (CompilerMessage message in result.Messages)
      {
        // Every message gets a goto location pointing at this declaration.
        message.SetGotoLocation(Declaration);
      }
    }
    #endregion
    #endregion
  }
}
