/*
 * Logs one net of the EOM exchange as indented text. It also carries the ident manager and compile
 * unit id, which the reference logger under it reads back through the two properties. Log writes
 * the net's scalar fields one level below its heading. It then walks Labels, Parts, References and
 * Wires in that order, calling each item's own ILogContentEOM.Log one level deeper and separating
 * items with blank lines. The result is false if any child log returned false.
 */
using System;
using System.IO;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.EOM.Impl;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Algorithm;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.DataContainer.Current;





namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.EOM.Impl
{
  /// <summary>
  /// An EOM implementation used for logging
  /// </summary>
  internal class NetLoggerEOM : NetBaseEOM, ILogContentEOM
  {
    #region attributes
    /// <summary>
    /// Checked for null in the constructor and exposed through IdentManager to child loggers that
    /// print ident information.
    /// </summary>
    IIdentManager m_IdentManager;
    int           m_CompileUnitRefId;

    #endregion attributes


    #region construction

    /// <summary>
    /// Initializes a new instance of the <see cref="NetLoggerEOM"/> class.
    /// </summary>
    /// <param name="parent">The parent FLDiagramBaseEOM instance. If this impl. is top level, this is null.</param>
    /// <param name="createExchangeToDecorateForFLD">The function to create the IExchangeEOM instance to decorate.</param>
    /// <param name="factory">The EOM creation factory.</param>
    /// <param name="errorFeedback">The error feedback.</param>
    public NetLoggerEOM(FLDBaseEOM parent, Func<IExchangeNetEOM> createExchangeToDecorateForFLD, FactoryEOM factory, IErrorFeedback errorFeedback, IIdentManager identManager, int compileUnitRefId)
      : base(parent, createExchangeToDecorateForFLD, errorFeedback, factory)
    {
      if (identManager == null) { throw new ArgumentNullException("identManager"); }

      m_IdentManager     = identManager;
      m_CompileUnitRefId = compileUnitRefId;
    }
    #endregion construction

    #region properties

    /// <summary>
    /// ReferenceLoggerEOM reads both values after casting its NetBase to NetLoggerEOM.
    /// </summary>
    public IIdentManager IdentManager { get { return m_IdentManager; } }
    public int           CompileUnitRefId { get { return m_CompileUnitRefId; } }

    #endregion properties

    #region private methods

    /// <summary>
    /// The GetLogString overloads only forward to CommonLogHelperFLD. C# picks one by the static
    /// type of each data property, so changing a property's type selects a different formatter.
    /// </summary>
    private string GetLogString(string data)
    {
      string returnValue = CommonLogHelperFLD.GetLogString(data);
      return returnValue;
    }

    private string GetLogString(ProgrammingLanguage? lang)
    {
      string returnValue = CommonLogHelperFLD.GetLogString(lang);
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

      string preamble1 = GetPreambleForLevel(printingLevel + 1);

      DataContainer.Current.NetDataCurrent serializationData = NetData;

      stream.WriteLine(GetPreambleForLevel(printingLevel) + "Net content:");

      // Scalar fields go at printingLevel + 1, under the "Net content:" heading at printingLevel;
      // for a top-level call that is levels 1 and 0.
      stream.WriteLine(preamble1 + "Language = " +  GetLogString(serializationData.Language));
      stream.WriteLine(preamble1 + "Name = "     +  GetLogString(serializationData.Name));
      stream.WriteLine(preamble1 + "RefId = "    +  GetLogString(serializationData.RefId));
      stream.WriteLine(preamble1 + "Routed = "   +  GetLogString(serializationData.Routed));
      stream.WriteLine(preamble1 + "UId = "      +  GetLogString(serializationData.UId));
      stream.WriteLine();


      //
      // Labels
      //
      if (Labels?.Count > 0)
      {
        // Reached only when Labels is non-null and non-empty. The null-conditional yields null for
        // a missing collection and null > 0 is false, so no heading or blank lines are written
        // then.
        stream.WriteLine();
        // Collection headings sit at the same level as "Net content:", and their items one level
        // deeper.
        stream.WriteLine(GetPreambleForLevel(printingLevel)  + "Labels:");

        // The foreach casts each item to ILogContentEOM; an item that does not implement it throws
        // InvalidCastException.
        foreach (ILogContentEOM labelItem in Labels)
        {
          // &= records a failed item but still logs the remaining ones.
          returnValue &= labelItem.Log(stream, printingLevel + 1);
          stream.WriteLine();
        }
      }


      //
      // Parts
      //
      if (Parts?.Count > 0)
      {
        stream.WriteLine();
        // Same pattern as Labels. The fixed section order Labels, Parts, References, Wires sets
        // the layout of the log.
        stream.WriteLine(GetPreambleForLevel(printingLevel) + "Parts:");

        foreach (ILogContentEOM partItem in Parts)
        {
          returnValue &= partItem.Log(stream, printingLevel + 1);
          stream.WriteLine();
        }
      }


      //
      // References
      //
      if (References?.Count > 0)
      {
        stream.WriteLine();
        stream.WriteLine(GetPreambleForLevel(printingLevel) + "References:");

        foreach (ILogContentEOM referenceItem in References)
        {
          returnValue &= referenceItem.Log(stream, printingLevel + 1);
          stream.WriteLine();
        }
      }

      //
      // Wires
      //
      if (Wires?.Count > 0)
      {
        stream.WriteLine();
        stream.WriteLine(GetPreambleForLevel(printingLevel) + "Wires:");

        foreach (ILogContentEOM wireItem in Wires)
        {
          returnValue &= wireItem.Log(stream, printingLevel + 1);
          stream.WriteLine();
        }
      }
      

      // True when the net has no children or every child logged successfully.
      return returnValue;
    }


    #endregion
  }
}
