/*
 * Logs a wire of the EOM net. It writes a "Wire:" heading and four scalar fields one level deeper.
 * When connections are present, each one goes on a single line two levels deeper, tagged by
 * connection kind. The aliases d and d2 shorten the data container namespaces for wire data and
 * connection types. The private GetLogString overloads forward to CommonLogHelperFLD and are
 * picked by each field's static type.
 */
using System;
using System.IO;
using Siemens.Automation.ObjectFrame.ResourceAccess;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Algorithm;
using d  = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;
using d2 = Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current.Connection;





namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.EOM.Impl
{
  /// <summary>
  /// An EOM implementation class which is used for logging
  /// </summary>
  internal class WireLoggerEOM : WireBaseEOM, ILogContentEOM
  {
    #region construction

    /// <summary>
    /// Initializes a new instance of the <see cref="WireLoggerEOM"/> class.
    /// </summary>
    /// <param name="netBase">The parent NetBaseEOM instance.</param>
    /// <param name="createWireExchangeToDecorate">The function to create the IExchangeWireEOM instance to decorate.</param>
    public WireLoggerEOM(NetBaseEOM netBase, Func<IExchangeWireEOM> createWireExchangeToDecorate)
      : base(netBase, createWireExchangeToDecorate)
    {
    }

    #endregion construction


    #region private methods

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

    private string GetLogString(bool? val)
    {
      string returnValue = CommonLogHelperFLD.GetLogString(val);
      return returnValue;
    }

    private string GetLogString(ElementLayer? type)
    {
      string returnValue = CommonLogHelperFLD.GetLogString(type);
      return returnValue;
    }

    /// <summary>
    /// ViewInfo is passed as a whole object and the shared helper decides its text.
    /// </summary>
    private string GetLogString(d.ViewInfoDataCurrent viewInfo)
    {
      string returnValue = CommonLogHelperFLD.GetLogString(viewInfo);
      return returnValue;
    }

    private static string GetPreambleForLevel(uint level)
    {
      string returnValue = CommonLogHelperFLD.GetPreambleForLevel(level);
      return returnValue;
    }

    #endregion private methods


    #region ILogContentEOM Members

    bool ILogContentEOM.Log(StreamWriter stream, uint printingLevel)
    {
      if (stream == null) { throw new ArgumentNullException("stream"); }

      bool returnValue = true;

      // Wire data is read once into a local that serves every field line and the connection list.
      d.WireDataCurrent serializationData = WireData;
      stream.WriteLine(GetPreambleForLevel(printingLevel) + "Wire:");


      // Used for the fields. The Connections heading uses the same level and each connection line
      // uses printingLevel + 2, for example 1 and 2 when the wire is logged at level 0.
      string preamble1 = GetPreambleForLevel(printingLevel + 1);

      stream.WriteLine(preamble1 + "IsPowerline = " +  GetLogString(serializationData.IsPowerline));
      stream.WriteLine(preamble1 + "Layer = "       +  GetLogString(serializationData.Layer));
      stream.WriteLine(preamble1 + "UId = "         +  GetLogString(serializationData.UId));
      stream.WriteLine(preamble1 + "ViewInfo = "    +  GetLogString(serializationData.ViewInfo));


      //
      // Connections
      //
      if (serializationData.Connections?.Count > 0)
      {
        // Reached only for a non-null, non-empty Connections list; null-conditional access makes a
        // null list compare false instead of throwing.
        stream.WriteLine(GetPreambleForLevel(printingLevel + 1) + "Connections:");

        // A connection matching none of the three type tests below writes nothing and does not
        // change the result.
        foreach (d2.IBaseConnectionCurrent connectionItem in serializationData.Connections)
        {
          if (connectionItem is d2.ConnectionToReferenceDataCurrent)
          {
            d2.ConnectionToReferenceDataCurrent toReferenceData = (d2.ConnectionToReferenceDataCurrent)connectionItem;

            // OCon lines carry only the target reference's UId.
            stream.Write(GetPreambleForLevel(printingLevel + 2) + "OCon: ");
            stream.Write(" ReferenceUId = " + GetLogString(toReferenceData.ReferenceUId));

            stream.WriteLine();
          }
          else if (connectionItem is d2.ConnectionToCallPartParameterDataCurrent)
          {
            // This branch is tested before the plain part connection, so an item that passes both
            // type tests is tagged CCon, not PCon. Its fields are read through the
            // ConnectionToPartDataCurrent type.
            d2.ConnectionToPartDataCurrent toPartData = (d2.ConnectionToPartDataCurrent)connectionItem;

            // Each piece uses Write so the whole connection stays on one line, which the WriteLine
            // after the last field ends.
            stream.Write(GetPreambleForLevel(printingLevel + 2) + "CCon: ");
            stream.Write(" CommentId = "      + GetLogString(toPartData.CommentId));
            stream.Write(" CommentString = "  + GetLogString(toPartData.CommentString));
            stream.Write(" ConnectionName = " + GetLogString(toPartData.ConnectionName));
            stream.Write(" PartUId = "        + GetLogString(toPartData.PartUId));

            stream.WriteLine();
          }
          else if (connectionItem is d2.ConnectionToPartDataCurrent)
          {
            d2.ConnectionToPartDataCurrent toPartData = (d2.ConnectionToPartDataCurrent)connectionItem;

            // PCon lines list the same four fields as CCon lines and differ only in the tag.
            stream.Write(GetPreambleForLevel(printingLevel + 2) + "PCon: ");
            stream.Write(" CommentId = "      + GetLogString(toPartData.CommentId));
            stream.Write(" CommentString = "  + GetLogString(toPartData.CommentString));
            stream.Write(" ConnectionName = " + GetLogString(toPartData.ConnectionName));
            stream.Write(" PartUId = "        + GetLogString(toPartData.PartUId));

            stream.WriteLine();
          }
        }
      }



      // returnValue is never lowered in this method, so it returns true whenever it completes
      // without an exception.
      return returnValue;
    }
    #endregion
  }
}
