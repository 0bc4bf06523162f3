/*
 * Wraps an FLD content exchange so that, when logging is enabled, each data update first writes
 * the serialized net to a text log file and then hands off to the decorated exchange. Create
 * decides whether to wrap at all. GetNewBaseNet makes the net a NetLoggerCurrent built with a
 * FactoryLoggerCurrent, so the parts, references and wires under it are logger variants that log
 * themselves. UpdateData calls LogData. LogData writes a context header and the net's recursive
 * Log output into memory, then copies it into a file named from the file preamble.
 */
using System;
using System.IO;
using Siemens.Automation.Basics.Collections;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Decorator.Base.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Algorithm;
using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Current.Impl;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;





namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Logger.Current
{
  /// <summary>
  /// An IExchangeFLDContentCurrent implementation to log serialization 
  /// </summary>
  internal class FLDLoggerCurrent : FLDBaseCurrent
  {
    #region attributes
    /// <summary>
    /// Context text written as the first log line and passed to CommonLogHelperFLD to derive the
    /// log file name.
    /// </summary>
    string        m_FilePreamble;

    /// <summary>
    /// Handed to each NetLoggerCurrent this decorator creates; child loggers read it back from
    /// there, with m_CompileUnitRefId, to print ident details.
    /// </summary>
    IIdentManager m_IdentManager;
    int           m_CompileUnitRefId;

    #endregion attributes

    #region construction

    /// <summary>
    /// Initializes a new instance of the <see cref="FLDLoggerCurrent"/> class.
    /// </summary>
    /// <param name="errorFeedback">The error feedback.</param>
    /// <param name="fldExchangeToDecorate">The IExchangeFLDContentCurrent instance to decorate.</param>
    /// <param name="szenario">The szenario of this data serialization (File save or compiling).</param>
    /// <param name="filePreamble">File path preamble of the destination file for the logging.</param>
    /// <param name="identManager">The ident manager.</param>
    /// <param name="compileUnitRefId">The compile unit ref id.</param>
    protected FLDLoggerCurrent(IErrorFeedback errorFeedback, IExchangeFLDContentCurrent fldExchangeToDecorate, SerializationSzenario szenario, string filePreamble, IIdentManager identManager, int compileUnitRefId)
      : base(errorFeedback, fldExchangeToDecorate, szenario)
    {
      // A whitespace-only preamble is refused as well as null, because the preamble both names the
      // log file and heads its content.
      if (string.IsNullOrWhiteSpace(filePreamble)) { throw new ArgumentNullException("filePreamble"); }
      if (identManager == null)                    { throw new ArgumentNullException("identManager"); }

      m_FilePreamble     = filePreamble;
      m_IdentManager     = identManager;
      m_CompileUnitRefId = compileUnitRefId;
    }
    #endregion construction

    #region overrides

    /// <summary>
    /// Gets a new FLDBaseCurrent.NetBaseCurrent instance. To be overrided by child classes (if necessary).
    /// </summary>
    /// <returns>The new instance.</returns>
    protected override Decorator.Base.Current.Impl.NetBaseCurrent GetNewBaseNet()
    {
      // The lambda defers AddNet on the decorated exchange until the net base calls it. The logger
      // factory makes every reference, part, call part, instruction part and wire created for this
      // net a logger variant.
      return new NetLoggerCurrent(() => { return FldExchangeToDecorate.AddNet(); }, new FactoryLoggerCurrent(), ErrorFeedback, m_IdentManager, m_CompileUnitRefId);
    }

    #endregion overrides
    #region methods

    private bool LogData()
    {
      // Never set to false below, so the result is true unless an exception escapes. A missing net
      // or a failed directory check just skips writing the log.
      bool returnValue = true;

      if (ExchangeNet != null && EnsureLogDirectoryExists())
      {
        string logFileName = GetLogFileName();

        // The whole log is built in memory first and copied to disk only after Log has finished.
        using (PEMemoryStream memStream = new PEMemoryStream())
        {
          StreamWriter writer = new StreamWriter(memStream);

          // The header identifies the source and scenario; the net's own content then starts at
          // indentation level 0.
          writer.WriteLine("Context: " + m_FilePreamble);
          writer.WriteLine(string.Format("Szenario: {0}", Szenario));

          ((ILogContentCurrent)ExchangeNet).Log(writer, printingLevel: 0);

          // Flushing moves the writer's buffered text into memStream; without it the copy could
          // miss text still held by the writer.
          writer.Flush();
          memStream.Seek(0, SeekOrigin.Begin);

          // File.Create replaces any existing file with this name.
          using (FileStream logFile = File.Create(logFileName))
          {
            memStream.WriteTo(logFile);
            logFile.Flush();
          }
        }
      }

      return returnValue;
    }

    private string GetLogFileName()
    {
      string returnValue = CommonLogHelperFLD.GetLogFileName(m_FilePreamble);
      return returnValue;
    }

    private bool EnsureLogDirectoryExists() 
    {
      bool returnValue = CommonLogHelperFLD.EnsureLogDirectoryExists();
      return returnValue;
    }

    protected override bool UpdateData()
    {
      // Logging runs before the decorated update. Through &&, base.UpdateData runs only when
      // LogData returns true.
      return LogData() && base.UpdateData();
    }

    #endregion methods


    #region public methods

    public static IExchangeFLDContentCurrent Create(IErrorFeedback errorFeedback, IExchangeFLDContentCurrent fldExchangeToDecorate, SerializationSzenario szenario, string filePreamble, IIdentManager identManager, int compileUnitRefId)
    {
      // With logging off, the caller gets the original exchange unwrapped, so no logger objects
      // are built and no file is written. Since the constructor is protected, this is the entry
      // point for building one.
      if (!LoggerConfig.LogDataIsActive)
      {
        return fldExchangeToDecorate;
      }

      return new FLDLoggerCurrent(errorFeedback, fldExchangeToDecorate, szenario, filePreamble, identManager, compileUnitRefId);
    }
    #endregion public methods
  }
}
