/*
 * Logs an instruction part of the current net: a heading, then generic part data and instruction
 * data through CommonLogHelperFLD. It then writes the instruction's ident, resolved with the ident
 * manager and compile unit id held by the parent NetLoggerCurrent.
 */
using System;
using System.IO;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Algorithm;





namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Current.Impl
{
  /// <summary>
  /// An IExchangeInstructionPartCurrent implementation which is used for logging
  /// </summary>
  internal class InstructionPartLoggerCurrent : InstructionPartBaseCurrent, ILogContentCurrent
  {
    #region construction

    /// <summary>
    /// Initializes a new instance of the <see cref="InstructionPartLoggerCurrent"/> class.
    /// </summary>
    /// <param name="netBase">The parent NetBaseCurrent instance.</param>
    /// <param name="createInstructionPartExchangeToDecorate">The function to create the IExchangeInstructionPartCurrent instance to decorate.</param>
    public InstructionPartLoggerCurrent(NetBaseCurrent netBase, Func<IExchangeInstructionPartCurrent> createInstructionPartExchangeToDecorate)
      : base(netBase, createInstructionPartExchangeToDecorate)
    {
    }

    #endregion construction

    #region private methods

    private bool GetIdentInfo(StreamWriter stream, uint printingLevel)
    {
      // Requires the parent net base to be a NetLoggerCurrent. The instruction ident ref id and
      // the part's UId select the ident to print.
      NetLoggerCurrent netBaseCurrentLogger = (NetLoggerCurrent)NetBase;
      bool             returnValue          = CommonLogHelperFLD.LogIdentInfo(stream, netBaseCurrentLogger.IdentManager, InstructionData.InstructionIdentRefId, netBaseCurrentLogger.CompileUnitRefId, PartData.UId, printingLevel);
      return returnValue;
    }

    private static string GetPreambleForLevel(uint level)
    {
      string returnValue = CommonLogHelperFLD.GetPreambleForLevel(level);
      return returnValue;
    }

    #endregion private methods

    #region ILogContentCurrent Members

    bool ILogContentCurrent.Log(StreamWriter stream, uint printingLevel)
    {
      if (stream == null) { throw new ArgumentNullException("stream"); }

      bool returnValue = true;

      // Computed once for the ident label. The heading uses printingLevel and the ident details
      // use printingLevel + 2, for example 0, 1 and 2 for a top-level call.
      string preamble1 = GetPreambleForLevel(printingLevel + 1);

      // Write keeps the heading line open for the part data that follows.
      stream.Write(GetPreambleForLevel(printingLevel) + "InstructionPart:");

      // & evaluates both helpers whatever the first returns, so instruction data is still logged
      // after a part-data failure; the combined result is folded into returnValue.
      returnValue &= CommonLogHelperFLD.LogPartData(stream, PartData, printingLevel + 1) &
                     CommonLogHelperFLD.LogInstructionPartData(stream, InstructionData, printingLevel + 1);

      stream.WriteLine(preamble1 + "Instruction ident: ");
      returnValue &= GetIdentInfo(stream, printingLevel + 2);

      return returnValue;
    }

    #endregion ILogContentCurrent Members
  }
}
