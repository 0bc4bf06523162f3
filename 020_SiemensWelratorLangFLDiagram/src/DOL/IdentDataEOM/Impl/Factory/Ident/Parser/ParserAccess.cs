namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Parser
{
  using CrossReference.DOLExternal;
  using DOLPrivate.FLDInterface;
  using Lang.IdentManager.DOLExternal.Ident;
  using NetElement;
  using PlcLanguages.BlockLogic;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
  using System;

  /// <summary>
  /// Parses a textual operand against the held compile unit, ident manager and error logger.
  /// </summary>
  internal class ParserAccess : IParserAccess
  {
     /// <summary>
    /// The backing field of the property "CompileUnit".
    /// </summary>
    private ICompileUnit m_CompileUnit;

    /// <summary>
    /// The backing field of the property "IdentManager".
    /// </summary>
    private IIdentManager m_IdentManager;

    /// <summary>
    /// The backing field of the property "ErrorLogger".
    /// </summary>
    private IErrorLogger m_ErrorLogger;
    /// <summary>
    /// Initializes a new instance of the <see cref="ParserAccess" /> class.
    /// </summary>
    public ParserAccess(ICompileUnit compileUnit, IIdentManager identManager, IErrorLogger errorLogger)
    {
      if (compileUnit == null)
      {
        throw new ArgumentNullException("compileUnit");
      }

      if (identManager == null)
      {
        throw new ArgumentNullException("identManager");
      }

      if (errorLogger == null)
      {
        throw new ArgumentNullException("errorLogger");
      }

      m_CompileUnit = compileUnit;
      m_IdentManager = identManager;
      m_ErrorLogger = errorLogger;
    }

    bool IParserAccess.Operand(string name, CrossRefLocation? xrefLoc, out IIdent ident)
    {
      // A new container is built for each call; nothing from one parse is kept for the next.
      IFLDNetSyntaxCheckAndParserContainer container = new FLDNetSyntaxCheckAndParserContainer(m_CompileUnit, m_IdentManager, m_ErrorLogger);
      // The parser is used only while the container registration is active, and the registration
      // is disposed even if parsing throws.
      using (container.Register())
      {
        // The source positions reported by the parser are discarded; only the success flag and the
        // ident reach the caller.
        int[] sourcePosition;
        return container.Parser.Operand(name, out ident, out sourcePosition, xrefLoc);
      }
    }
  }
}
