/*
 * Hooks failsafe handling into library element operations. Prepare acts only when a block's target
 * resolves to an IFCpu supplement. It first deletes persisted signature descriptors from
 * qualifying user blocks. If the block also resolves to an IEngineeringBlock that needs pre/post
 * processing, it runs a series of assignment steps through the command processor, throws on
 * coded-interface violations, and then verifies B-signatures and coded identification content.
 * AdjustLibXml rewrites library XML only when it involves F-CPU blocks that are not failsafe user
 * blocks. The injected factories, command processor and creation mode are set once in the
 * constructor and shared by all methods.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Compiler.Plus.Analysis;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.FPlugin.Library;
using Siemens.Welrator.Safety.FPlugin.Library.Data;
using Siemens.Welrator.Safety.FPlugin.Library.Factory;
using Siemens.Welrator.Safety.FPlugin.Library.Hooks;
using Siemens.Welrator.Safety.FPlugin.Library.Supplement;
using Siemens.Welrator.Safety.FPlugin.Library.Violations;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.BSignature;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.CodedIdentification;
using Siemens.Welrator.Safety.FPlugin.Library.Violations.VariableViolations;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;

namespace Siemens.Welrator.Safety.FPlugin.Library.Hooks
{
  internal class EnabledLibraryClientHook : ILibraryElementClientHook, ILibXmlAdjusting, IClientExtensionDataService
  {
    readonly ILibraryCodedProtectionFactory m_LibraryCodedProtectionFactory;
    readonly ICommandProcessor m_CommandProcessor;
    readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFactory;
    /// <summary>
    /// Chooses whether coded identification content is rewritten (DevelopmentMode) or only
    /// validated, and is passed to the B-signature verification.
    /// </summary>
    readonly LibraryCreationMode m_LibraryCreationMode;

    /// <summary>
    /// The three references must be non-null. The creation mode is an enum and is stored without a
    /// check.
    /// </summary>
    public EnabledLibraryClientHook(ILibraryCodedProtectionFactory libraryCodedProtectionFactory, ICommandProcessor commandProcessor, ISupplementCachingFailsafeObjectFactory supplementCachingFactory, LibraryCreationMode libraryCreationMode)
    {
      if (libraryCodedProtectionFactory == null)
      {
        throw new ArgumentNullException(nameof(libraryCodedProtectionFactory));
      }

      if (commandProcessor == null)
      {
        throw new ArgumentNullException(nameof(commandProcessor));
      }

      if (supplementCachingFactory == null)
      {
        throw new ArgumentNullException(nameof(supplementCachingFactory));
      }

      m_LibraryCodedProtectionFactory = libraryCodedProtectionFactory;
      m_CommandProcessor = commandProcessor;
      m_SupplementCachingFactory = supplementCachingFactory;
      m_LibraryCreationMode = libraryCreationMode;
    }

    /// <summary>
    /// Returns without effect when the block's target is not an F CPU. Descriptor cleanup runs
    /// before the IEngineeringBlock check, so it happens even when no further processing follows.
    /// </summary>
    public void Prepare(Guid verisonGuid, ICoreObject codeBlock)
    {
      if (IsFCpu(codeBlock))
      {
        var preCompileTasks = m_LibraryCodedProtectionFactory.CreateLibraryPreCompileTasks();
        var commonTasks = m_LibraryCodedProtectionFactory.CreateLibraryCommonTasks();

        AdaptFailsafeLibraryUserBlocks(codeBlock, commonTasks);

        IEngineeringBlock block;
        if (m_SupplementCachingFactory.TryCreate(codeBlock, out block))
        {
          if (preCompileTasks.NeedPrePostProcessing(block))
          {
            IVariableViolations violations = null;

            // The version guid, constants and coded interface values are all assigned through one
            // ExecuteInsideCommand call. The violations result is captured by the closure and read
            // after it.
            ExecuteInsideCommand(() =>
            {
              SetVersionGuid(verisonGuid, block);

              preCompileTasks.AssignBSignatureValuesToUserConstants(block);

              preCompileTasks.AssignCommunicationConstantsToBlock(block);

              violations = preCompileTasks.AssignCodedInterfaceValues(block);

              // Propagation expectations and IF constants are assigned only on a clean coded
              // interface. Otherwise the throw below stops Prepare before Verify.
              if (!violations.HasViolations)
              {
                preCompileTasks.AssignPropagationExpectations(block);
                // Passed by ref, so the task may replace the block instance that Verify then
                // receives.
                preCompileTasks.AssignIfConstantsToBlock(ref block);
              }
            });

            // Checked after the command has run, so the steps before AssignCodedInterfaceValues
            // have already been applied when this throws.
            if (violations.HasViolations)
            {
              throw new InvalidOperationException(
                "There are coded variables with not existing plain variables and missing plain indication comment." + Environment.NewLine +
                violations.ViolationMessages);
            }

            Verify(block, preCompileTasks, commonTasks);
          }
        }
      }
    }

    /// <summary>
    /// Has no body, so recovering a block through this hook changes nothing.
    /// </summary>
    public void Recover(ICoreObject codeBlock)
    {
    }

    /// <summary>
    /// Returns the same blob instance unless rewriting is needed. A null involvedBlocks makes Any
    /// throw ArgumentNullException.
    /// </summary>
    public CoreXmlBlob AdjustLibXml(CoreXmlBlob libraryXmlBlob, IEnumerable<ICoreObject> involvedBlocks)
    {
      if (libraryXmlBlob == null)
      {
        throw new ArgumentNullException(nameof(libraryXmlBlob));
      }

      // True if at least one block has an F-CPU target and either does not resolve to an IFBlock
      // or has a name starting with "FG".
      if (involvedBlocks.Any(t => IsFCpu(t) && !IsFailsafeUserBlock(t)))
      {
        using (var xmlReader = libraryXmlBlob.GetXmlReader())
        {
          var doc = XDocument.Load(xmlReader);

          var commonTasks = m_LibraryCodedProtectionFactory.CreateLibraryCommonTasks();

          // All three steps edit the same in-memory document before it is serialized once below.
          commonTasks.RemoveSafetyComments(doc);
          commonTasks.SetSafetySubtype(doc);
          commonTasks.UpdateClientExtensionOfUserImageBlocks(doc);

          GC.WaitForFullGCComplete();

          // Builds a new blob from the edited document text. The incoming blob is left as it was.
          return new CoreXmlBlob(doc.ToString());
        }
      }

      return libraryXmlBlob;
    }

    /// <summary>
    /// B-signatures are checked before coded identification, and each check throws on its own
    /// violations.
    /// </summary>
    void Verify(IEngineeringBlock block, ILibraryPrepareTasks prepareTasks, ILibraryCommonTasks libraryCommonTasks)
    {
      VerifyBSignatures(block, prepareTasks, libraryCommonTasks);

      VerifyOrUpdateCodedIdentificationContent(block, prepareTasks);
    }

    /// <summary>
    /// DevelopmentMode regenerates the content and skips validation. Every other mode only
    /// validates and throws when validation fails.
    /// </summary>
    void VerifyOrUpdateCodedIdentificationContent(IEngineeringBlock block, ILibraryPrepareTasks prepareTasks)
    {
      //Update the content
      if (m_LibraryCreationMode == LibraryCreationMode.DevelopmentMode)
      {
        prepareTasks.UpdateAllCodedIdentificationContent(block);
        return;
      }

      //Check the content        
      IEnumerable<ICodedIdentificationViolation> violations;
      var sb = new StringBuilder();

      if (!prepareTasks.ValidateCodedIdentificationContext(m_LibraryCreationMode, sb, out violations))
      {
        // Joins violation texts with newlines, so texts "A" and "B" give "A", a newline, then "B".
        throw new InvalidOperationException(violations.Select(t => t.ViolationText).Aggregate((x, y) => x + Environment.NewLine + y));
      }
    }

    /// <summary>
    /// Acts only on blocks that resolve to an IFBlock, have persisted B-signatures and do not count
    /// as coded user image blocks. It deletes every signature descriptor of such a block inside one
    /// command.
    /// </summary>
    void AdaptFailsafeLibraryUserBlocks(ICoreObject block, ILibraryCommonTasks libraryCommonTasks)
    {
      IFBlock fBlock;
      if (m_SupplementCachingFactory.TryCreate(block, out fBlock) && libraryCommonTasks.ArePersistedBSignaturesAvailable(fBlock) && !IsCodedUserImageBlock(fBlock))
      {
        ExecuteInsideCommand(() =>
        {
          var signatureDeterminer = m_SupplementCachingFactory.Create<IPersistedSignatureDescriptorDeterminer>(block);

          // ToList snapshots the descriptors before deleting, so Delete does not change the
          // sequence while it is being enumerated.
          signatureDeterminer.AllSignatures.ToList().ForEach(t => t.Delete());
        });
      }
    }

    /// <summary>
    /// Decides by name prefix alone: "FG1" counts, while "XFG" does not.
    /// </summary>
    bool IsCodedUserImageBlock(IFBlock fBlock)
    {
      return fBlock.Name.StartsWith("FG");
    }

    /// <summary>
    /// An existing guid must equal the given one, so repeating Prepare with the same guid is
    /// allowed. An empty guid is always rejected, even after the first check passes.
    /// </summary>
    void SetVersionGuid(Guid verisonGuid, IEngineeringBlock codeBlock)
    {
      if (codeBlock.HasVersionGuid)
      {
        if (!codeBlock.VersionGuid.Equals(verisonGuid))
        {
          throw new InvalidOperationException($"Code block already has a different Guid {verisonGuid} != {codeBlock.VersionGuid}.");
        }
      }

      if (verisonGuid.Equals(Guid.Empty))
      {
        throw new InvalidOperationException("Prepare is called with empty Guid. Please call prepare with valid Guid.");
      }

      codeBlock.VersionGuid = verisonGuid;
    }

    /// <summary>
    /// Skipped when the block has no persisted B-signatures. Otherwise any violation from the
    /// resolver becomes an exception carrying its message.
    /// </summary>
    void VerifyBSignatures(IEngineeringBlock block, ILibraryPrepareTasks prepareTasks, ILibraryCommonTasks libraryCommonTasks)
    {
      if (libraryCommonTasks.ArePersistedBSignaturesAvailable(block))
      {
        IBSignatureViolationResolver resolver = prepareTasks.VerifyBSignatures(block, m_LibraryCreationMode);

        if (resolver.HasViolations)
        {
          throw new InvalidOperationException(resolver.ViolationMessage);
        }
      }
    }

    /// <summary>
    /// True only when the block resolves to an IFBlock whose name lacks the "FG" prefix.
    /// </summary>
    bool IsFailsafeUserBlock(ICoreObject block)
    {
      IFBlock fBlock;
      return m_SupplementCachingFactory.TryCreate(block, out fBlock) && !IsCodedUserImageBlock(fBlock);
    }

    /// <summary>
    /// Yields at most one DLC name. It is returned only for F-CPU blocks that resolve to
    /// IOfflineBlockBase and have persisted B-signatures.
    /// </summary>
    public IEnumerable<string> GetAdditionalClientExtensionDataDlcs(ICoreObject codeBlock)
    {
      IOfflineBlockBase fBlock;
      if (IsFCpu(codeBlock) && m_SupplementCachingFactory.TryCreate(codeBlock, out fBlock) && LibraryCommonTasks.ArePersistedBSignaturesAvailable(fBlock))
      {
        yield return Interface.Dlcs.LibraryElementExtService;
      }
    }

    /// <summary>
    /// Tests the block's target, not the block itself, for an IFCpu supplement.
    /// </summary>
    bool IsFCpu(ICoreObject block)
    {
      IFCpu fCpu;
      return m_SupplementCachingFactory.TryCreate(block.GetTarget(), out fCpu);
    }

    /// <summary>
    /// Calls the factory on every read instead of caching a tasks object.
    /// </summary>
    ILibraryCommonTasks LibraryCommonTasks => m_LibraryCodedProtectionFactory.CreateLibraryCommonTasks();

    /// <summary>
    /// Wraps the single action in a list and executes it as a command named "S7FP.GenericCommand".
    /// </summary>
    void ExecuteInsideCommand(Action action)
    {
      m_CommandProcessor.Execute(m_CommandProcessor.CreateCommand("S7FP.GenericCommand", new List<Action>() { action }));
    }
  }
}
