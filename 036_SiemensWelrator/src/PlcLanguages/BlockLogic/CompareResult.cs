using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Blocks.DOL.Root;
using Siemens.Welrator.Lang.SwTarget.Internal;
using Siemens.Welrator.Lang.Types.Interfaces;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
  public sealed class ResultEntry
  {
    /// <summary>
    /// First byte is not used, the other three bytes define the reason why the compared piece of code was flagged as a difference
    /// </summary>
    public BlockCompare.EditReason Reason { get; set; }
    /// <summary>
    /// The source index is the row index of the difference between source and target
    /// </summary>
    public int SourceIndex { get; set; }
    /// <summary>
    /// The target index is the row index of the difference between source and target
    /// </summary>
    public int TargetIndex { get; set; }
    /// <summary>
    /// The reporter is the object which is created for the difference to be able to define the source block for example
    /// </summary>
    public IReportable Reporter { get; set; }
    /// <summary>
    /// Constructor
    /// </summary>
    public ResultEntry()
    {
      // -1 marks an index as not set.
      this.SourceIndex = -1;
      this.TargetIndex = -1;
      this.Reason = BlockCompare.EditReason.Undefined;
    }
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="sourceIndex">Denotes the source PC line/instruction which has changed.</param>
    /// <param name="targetIndex">Denotes the target PC line/instruction which has changed.</param>
    /// <param name="reason">The reason why the piece of code has changed.</param>
    public ResultEntry(int sourceIndex, int targetIndex, BlockCompare.EditReason reason)
    {
      this.SourceIndex = sourceIndex;
      this.TargetIndex = targetIndex;
      this.Reason = reason;
    }
  }

  /// <summary>
  /// Outcome of a block comparison; Results stays null unless a list is passed in, so callers must
  /// check it before use.
  /// </summary>
  public sealed class CompareResult
  {
    public enum CompareReturnCodes
    {
      Undefined,
      Equal,
      NotEqual,
    };

    public CompareResult.CompareReturnCodes ReturnCode { get; set; }

    public List<ResultEntry> Results { get; set; }

    /// <summary>
    /// Defaults to Undefined with no result list.
    /// </summary>
    public CompareResult() : this(CompareResult.CompareReturnCodes.Undefined)
    {
    }

    public CompareResult(CompareResult.CompareReturnCodes returnCode) : this(returnCode, null)
    {
    }

    public CompareResult(CompareResult.CompareReturnCodes returnCode, List<ResultEntry> compareResults)
    {
      this.ReturnCode = returnCode;
      this.Results = compareResults;
    }
  };
}
