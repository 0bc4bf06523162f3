/*
 * Wraps the inputs of one compile command and gives typed access to the shared argument dictionary
 * of the common compile data. The constructor checks every input and puts a shared compile result
 * into the arguments. It then turns the selected objects into failsafe blocks and the compile base
 * into a CPU. The rewritten blocks, plain trees, signature-finish flag and generation flag are not
 * kept in fields. They are read from and written to that dictionary under fixed keys, so every
 * FCompileData built on the same common data sees the same values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Safety.Compiler.Interfaces.Feedback;
using Siemens.Welrator.Safety.Compiler.Plus.Datas;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Extensions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using ICompileCommonData = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompileCommonData;
using ICompileData = global::Siemens.Welrator.Lang.Build.DOLExternal.ICompileData;

namespace Siemens.Welrator.Safety.Compiler.Plus.Datas
{
  internal class FCompileData : IFCompileData
  {
    /// <summary>
    /// Keys into CompileCommonData.Arguments; other instances that share the same common data read
    /// the same entries through them.
    /// </summary>
    private const string Step7CompileResultArgument = "STEP7CompileResult";
    private const string RewrittenCodedBlocksArgument = "RewrittenCodedBlocks";
    private const string NeedsFinishOfFSignatureArgument = "NeedsFinishOfFSignature";
    private const string GenerationNeededArgument = "GenerationNeeded";
    private const string TreeEnumerationArgument = "TreeEnumeration";

    /// <summary>
    /// Stays null when the compile base is not an IFCpu, in which case FProgram throws and
    /// HasFProgram is false.
    /// </summary>
    private readonly IFProgram m_FProgram;

    public FCompileData(
        ICommand command,
        ICompileData compileData,
        ICompileCommonData compileCommonData,
        IProgressFeedback progressFeedback,
        IFailsafeObjectFactory failsafeObjectFactory)
    {
      if (command == null)
      {
        throw new ArgumentNullException("command");
      }
      if (compileData == null)
      {
        throw new ArgumentNullException("compileData");
      }
      if (compileCommonData == null)
      {
        throw new ArgumentNullException("compileCommonData");
      }
      if (progressFeedback == null)
      {
        throw new ArgumentNullException("progressFeedback");
      }
      if (failsafeObjectFactory == null)
      {
        throw new ArgumentNullException("failsafeObjectFactory");
      }

      if (compileData.CompileBase == null)
      {
        throw new ArgumentException("iecplCompileDatas.CompileData.CompileBase must not be null.");
      }
      if (compileData.SelectedObjectsToCompile == null)
      {
        throw new ArgumentException("iecplCompileDatas.CompileData.ObjectsToCompile must not be null.");
      }

      CompileCommand = command;
      CompileData = compileData;
      CompileCommonData = compileCommonData;
      ProgressFeedback = progressFeedback;

      // Has to run after CompileCommonData is assigned, because the method checks the result key
      // through that property as well as through its parameter.
      InitializeFCompileResult(compileCommonData);

      ViewWorkingContext = command.WorkingContext;

      FBlocksToCompile = failsafeObjectFactory.TryCreateList<IFBlock>(compileData.SelectedObjectsToCompile);
      Cpu = failsafeObjectFactory.Create<IUnspecificCpu>(compileData.CompileBase);

      // An IUnspecificCpu may be a standard CPU; a failsafe program is taken only when the cast to
      // IFCpu succeeds.
      FCpu = Cpu as IFCpu;
      if (FCpu != null)
      {
        m_FProgram = FCpu.FailsafeProgram;
      }
    }

    private void InitializeFCompileResult(ICompileCommonData compileCommonData)
    {
      // Adds the flag with false only when it is absent, so a value the caller set is kept.
      if (!compileCommonData.Arguments.AllKeys.Contains("IgnoreSafetyBlocks"))
      {
        compileCommonData.Arguments.Add("IgnoreSafetyBlocks", false);
      }

      // we want to progress step 7 compile results. so we share there with.
      if (CompileCommonData.Arguments.AllKeys.Contains(Step7CompileResultArgument))
      {
        // Reuses a result already stored under this key, so the Report calls of everyone sharing
        // the arguments add up to one overall value; the cast throws if the stored object is not
        // an IFCompileResult.
        FCompileResult = (IFCompileResult)compileCommonData.Arguments[Step7CompileResultArgument];
      }
      else
      {
        FCompileResult = new Step7CompileResult();
        compileCommonData.Arguments[Step7CompileResultArgument] = FCompileResult;
      }
    }

    public IEnumerable<IFBlock> FBlocksToCompile { get; }

    public IUnspecificCpu Cpu { get; }

    public IFProgram FProgram
    {
      get
      {
        // Guards callers that skip HasFProgram; for a standard PLC the message names the CPU.
        if (m_FProgram == null)
        {
          throw new InvalidOperationException("No FProgram available at standard PLC " + Cpu.Name + "!");
        }

        return m_FProgram;
      }
    }

    public IFCpu FCpu { get; }

    public bool HasFProgram
    {
      get
      {
        return m_FProgram != null;
      }
    }

    public bool IsCompileResultValid
    {
      get { return FCompileResult.IsValid; }
    }

    public CompileReturnValue OverallCompileResult
    {
      get { return FCompileResult.OverallCompileResult; }
    }

    public IEnumerable<IFCodeBlock> RewrittenCodedBlocks
    {
      get
      {
        // AsEnumerable hides the set type but keeps the same set, so the view shows later
        // AddRewrittenCodedBlock calls.
        return GetRewrittenCodeBlocks().AsEnumerable();
      }
    }

    public void AddRewrittenCodedBlock(IFCodeBlock codeBlock)
    {
      // Because the storage is a HashSet, adding a block that is already present changes nothing.
      GetRewrittenCodeBlocks().Add(codeBlock);
    }

    public ITreeEnumeration PlainTrees
    {
      get
      {
        ITreeEnumeration value;
        if (!CompileCommonData.Arguments.TryGetValue(TreeEnumerationArgument, out value))
        {
          // A missing entry yields the empty enumeration, and nothing is stored.
          value = TreeBuilder.TreeEnumeration.Empty;
        }
        return value;
      }
      set
      {
        CompileCommonData.Arguments[TreeEnumerationArgument] = value;
      }
    }

    public bool NeedsFinishOfFSignature
    {
      get
      {
        bool feedback;
        // The return value of TryGetValue is ignored, so a missing key reads as false.
        CompileCommonData.Arguments.TryGetValue(NeedsFinishOfFSignatureArgument, out feedback);
        return feedback;
      }
      set
      {
        CompileCommonData.Arguments[NeedsFinishOfFSignatureArgument] = value;
      }
    }

    public bool GenerationNeeded
    {
      get
      {
        // Defaults to true: generation is needed unless the key exists and holds false. For
        // example, no entry gives true and a stored false gives false.
        bool doCodeGeneration;
        return
            !CompileCommonData.Arguments.TryGetValue(GenerationNeededArgument, out doCodeGeneration) ||
            doCodeGeneration;
      }

      set
      {
        CompileCommonData.Arguments[GenerationNeededArgument] = value;
      }

    }

    public IWorkingContext ViewWorkingContext { get; }

    public IProgressFeedback ProgressFeedback { get; }

    public ICommand CompileCommand { get; }

    public ICompileData CompileData { get; }

    public ICompileCommonData CompileCommonData { get; }

    public IFCompileResult FCompileResult { get; private set; }

    /// <summary>
    /// Creates and stores the set on first use, so later calls and other instances share it.
    /// </summary>
    private HashSet<IFCodeBlock> GetRewrittenCodeBlocks()
    {
      HashSet<IFCodeBlock> value;
      if (!CompileCommonData.Arguments.TryGetValue(RewrittenCodedBlocksArgument, out value))
      {
        value = new HashSet<IFCodeBlock>();
        CompileCommonData.Arguments.Add(RewrittenCodedBlocksArgument, value);
      }
      return value;
    }
  }
}
