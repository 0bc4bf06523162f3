/*
 * Logs a call part of the current net. Log writes a heading, then the generic part data and the
 * call-part data through CommonLogHelperFLD. It then writes the ident behind the block interface
 * info, resolved with the ident manager and compile unit id held by the parent NetLoggerCurrent.
 */
using System;
using System.IO;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Algorithm;





namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Current.Impl
{
  /// <summary>
  /// An IExchangeCallPartCurrent implementation which is used for logging
  /// </summary>
  internal class CallPartLoggerCurrent : CallPartBaseCurrent, ILogContentCurrent
  {
    #region construction

    /// <summary>
    /// Initializes a new instance of the <see cref="CallPartLoggerCurrent"/> class.
    /// </summary>
    /// <param name="netBase">The parent NetBaseCurrent instance.</param>
    /// <param name="createCallPartExchangeToDecorate">The function to create the IExchangeCallPartCurrent instance to decorate.</param>
    public CallPartLoggerCurrent(NetBaseCurrent netBase, Func<IExchangeCallPartCurrent> createCallPartExchangeToDecorate)
      : base(netBase, createCallPartExchangeToDecorate)
    {
    }

    #endregion construction

    #region private methods

    private bool GetIdentInfo(StreamWriter stream, uint printingLevel)
    {
      // The cast throws InvalidCastException if this part sits under a net base that is not a
      // NetLoggerCurrent.
      NetLoggerCurrent netBaseCurrentLogger = (NetLoggerCurrent)NetBase;
      bool             returnValue          = CommonLogHelperFLD.LogIdentInfo(stream, netBaseCurrentLogger.IdentManager, CallPartData.BlockInterfaceInfoIdentRefId, netBaseCurrentLogger.CompileUnitRefId, PartData.UId, printingLevel);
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

      // Write, not WriteLine, leaves the heading line open so the first helper's output follows
      // it.
      stream.Write(GetPreambleForLevel(printingLevel) + "CallPart:");

      // The non-short-circuit & runs both helpers even when the first returns false, and &= keeps
      // later sections logging while remembering any failure.
      returnValue &= CommonLogHelperFLD.LogPartData(stream, PartData, printingLevel + 1) & 
                     CommonLogHelperFLD.LogCallPartData(stream, CallPartData, printingLevel + 1);


      // Nesting example for printingLevel 0: the heading uses level 0, the data and this ident
      // label use level 1, and the ident details use level 2.
      stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "BlockInterfaceInfo ident: ");
      returnValue &= GetIdentInfo(stream, printingLevel + 2);

      return returnValue;
    }

    #endregion ILogContentCurrent Members
  }
}
