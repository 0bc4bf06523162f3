/*
 * Logs a part of the EOM net: a heading at printingLevel, then the part data and its template type
 * container one level deeper, both through CommonLogHelperFLD.
 */
using System;
using System.IO;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Algorithm;





namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.EOM.Impl
{
  /// <summary>
  /// An EOM implementation class used for logging
  /// </summary>
  internal class PartLoggerEOM : PartBaseEOM, ILogContentEOM
  {
    #region construction

    /// <summary>
    /// Initializes a new instance of the <see cref="PartLoggerEOM"/> class.
    /// </summary>
    /// <param name="netBase">The parent NetBaseEOM instance.</param>
    /// <param name="createPartExchangeToDecorate">The function to create the IExchangePartEOM instance to decorate.</param>
    public PartLoggerEOM(NetBaseEOM netBase, Func<IExchangePartEOM> createPartExchangeToDecorate)
      : base(netBase, createPartExchangeToDecorate)
    {
    }

    #endregion construction


    #region private methods

    private static string GetPreambleForLevel(uint level)
    {
      string returnValue = CommonLogHelperFLD.GetPreambleForLevel(level);
      return returnValue;
    }

    private bool LogTemplateTypeContainerEOMInfo(StreamWriter stream, uint printingLevel)
    {
      // Hands the part's TemplateTypes container to the shared helper; its bool result is folded
      // into Log's return value.
      bool returnValue = CommonLogHelperFLD.LogTemplateTypeContainerEOMInfo(stream, TemplateTypes, printingLevel);
      return returnValue;
    }

    #endregion private methods


    #region ILogContentEOM Members

    bool ILogContentEOM.Log(StreamWriter stream, uint printingLevel)
    {
      if (stream == null) { throw new ArgumentNullException("stream"); }

      bool returnValue = true;

      // Write leaves the line open, so the part data starts on the heading line.
      stream.Write(GetPreambleForLevel(printingLevel) + "Part:");

      returnValue &= CommonLogHelperFLD.LogPartData(stream, PartData, printingLevel + 1);
      // Because the two &= steps are separate statements, template types are logged even when the
      // part data logging returned false.
      returnValue &= LogTemplateTypeContainerEOMInfo(stream, printingLevel + 1);

      return returnValue;
    }

    #endregion ILogContentEOM Members
  }
}
