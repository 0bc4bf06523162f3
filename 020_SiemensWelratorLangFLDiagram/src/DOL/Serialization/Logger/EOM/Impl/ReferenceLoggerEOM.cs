/*
 * Logs a reference of the EOM net: a "Reference:" heading, five scalar fields, the ident looked up
 * from the reference's RefId and UId, and then its IdentData. The ident lookup borrows the ident
 * manager and compile unit id from the parent NetLoggerEOM, so the reference must sit under that
 * logger net. The GetLogString overloads only forward to CommonLogHelperFLD and are chosen by each
 * field's type.
 */
using System;
using System.IO;
using Siemens.Automation.ObjectFrame.ResourceAccess;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Algorithm;





namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.EOM.Impl
{
  /// <summary>
  /// An EOM implementation class used for logging
  /// </summary>
  internal class ReferenceLoggerEOM : ReferenceBaseEOM, ILogContentEOM
  {
    #region construction

    /// <summary>
    /// Initializes a new instance of the <see cref="ReferenceLoggerEOM"/> class.
    /// </summary>
    /// <param name="netBase">The parent NetBaseEOM instance.</param>
    /// <param name="createReferenceExchangeToDecorate">The function to create the IExchangeReferenceEOM instance to decorate.</param>
    public ReferenceLoggerEOM(NetBaseEOM netBase, Func<IExchangeReferenceEOM> createReferenceExchangeToDecorate)
      : base(netBase, createReferenceExchangeToDecorate)
    {
    }

    #endregion construction


    #region private methods

    private string GetLogString(ElementLayer? type)
    {
      string returnValue = CommonLogHelperFLD.GetLogString(type);
      return returnValue;
    }

    private string GetLogString(ConversionType? type)
    {
      string returnValue = CommonLogHelperFLD.GetLogString(type);
      return returnValue;
    }

    private string GetLogString(string data)
    {
      string returnValue = CommonLogHelperFLD.GetLogString(data);
      return returnValue;
    }

    private string GetLogString(int? val)
    {
      string returnValue = CommonLogHelperFLD.GetLogString(val);
      return returnValue;
    }

    private static string GetPreambleForLevel(uint level)
    {
      string returnValue = CommonLogHelperFLD.GetPreambleForLevel(level);
      return returnValue;
    }

    private bool GetIdentInfo(StreamWriter stream, uint printingLevel)
    {
      DataContainer.Current.ReferenceDataCurrent referenceData    = ReferenceData;
      // The cast throws InvalidCastException when NetBase is not a NetLoggerEOM.
      NetLoggerEOM                               netBaseEomLogger = (NetLoggerEOM)NetBase;
      // The reference's own RefId and UId are passed together with the net's ident manager and
      // compile unit id.
      bool                                       returnValue      = CommonLogHelperFLD.LogIdentInfo(stream, netBaseEomLogger.IdentManager, referenceData.RefId, netBaseEomLogger.CompileUnitRefId, referenceData.UId, printingLevel);
      return returnValue;
    }

    private bool GetIdentDataInfo(StreamWriter stream, uint printingLevel)
    {
      // Formats the reference's IdentData at the given level; Log calls it with printingLevel + 2,
      // beneath its "IdentData:" label.
      bool returnValue = CommonLogHelperFLD.LogIdentDataInfo(stream, IdentData, printingLevel);
      return returnValue;
    }

    #endregion private methods


    #region ILogContentEOM Members

    bool ILogContentEOM.Log(StreamWriter stream, uint printingLevel)
    {
      if (stream == null) { throw new ArgumentNullException("stream"); }

      bool returnValue = true;

      DataContainer.Current.ReferenceDataCurrent serializationData = ReferenceData;

      string preamble1 = GetPreambleForLevel(printingLevel + 1);

      // The heading ends its own line with WriteLine, so each field below starts on a fresh line.
      stream.WriteLine(GetPreambleForLevel(printingLevel) + "Reference:");

      // Example for printingLevel 0: the heading uses level 0; these fields, the ident info and
      // the IdentData label use level 1; the IdentData contents use level 2.
      stream.WriteLine(preamble1 + "ConversionType = "  +  GetLogString(serializationData.ConversionType));
      stream.WriteLine(preamble1 + "DisplayString = "   +  GetLogString(serializationData.DisplayString));
      stream.WriteLine(preamble1 + "Layer = "           +  GetLogString(serializationData.Layer));
      stream.WriteLine(preamble1 + "RefId = "           +  GetLogString(serializationData.RefId));
      stream.WriteLine(preamble1 + "UId = "             +  GetLogString(serializationData.UId));

      // Ident info shares level printingLevel + 1 with the fields. Its result and the IdentData
      // result go into separate &= statements, so a failure in one still lets the other run.
      returnValue &= GetIdentInfo(stream, printingLevel + 1);

      stream.WriteLine(preamble1 + "IdentData: ");
      returnValue &= GetIdentDataInfo(stream, printingLevel + 2);

      return returnValue;
    }

    #endregion
  }
}
