namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident
{
  using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Impl;
  using Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.Factory.Ident.Parser;
  using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
  using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Exception;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Factory;
  using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
  using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
  using Siemens.Welrator.PlcLanguages.BlockLogic;
  using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
  using Siemens.Welrator.PlcLanguages.PLInterface;
  using Siemens.Welrator.PlcLanguages.PLInternal;
  using System;

  /// <summary>
  /// The dependency for the <see cref="FactoryForIdentsEOM"/>
  /// </summary>
  internal class FactoryForIdentsEOMDependency
  {
    /// <summary>
    /// The backing field of the property "IdentManager".
    /// </summary>
    private IIdentManager m_IdentManager;

    /// <summary>
    /// The backing field of the property "InterfaceCreator".
    /// </summary>
    private IBlockInterfaceInfoContainerCreation m_InterfaceCreator;

    /// <summary>
    /// The backing field of the property "LibService".
    /// </summary>
    private VELVOTROLibraryServiceInternal m_LibService;

    /// <summary>
    /// The backing field of the property "LibraryNamespace".
    /// </summary>
    private LibraryElementNamespace m_LibraryNamespace;

    /// <summary>
    /// The backing field of the property "CodeBlock".
    /// </summary>
    private ICodeBlock m_CodeBlock;

    /// <summary>
    /// The provider for an <see cref="ISyntaxCheck"/>.
    /// </summary>
    private Func<ISyntaxCheck> m_SyntaxCheckProvider;

    /// <summary>
    /// The backing field of the property "SyntaxCheck".
    /// </summary>
    private ISyntaxCheck m_SyntaxCheck;

    /// <summary>
    /// The backing field of the property "StringToOperandSoftwareTypeConverter".
    /// </summary>
    private Func<string, ISplSwType> m_StringToOperandSoftwareTypeConverter;

    /// <summary>
    /// The backing field of the property "FactoryForIdentDataEOM".
    /// </summary>
    private IFactoryForIdentDataEOM m_FactoryForIdentDataEOM;

    /// <summary>
    /// The provider for a parser access.
    /// </summary>
    private Func<IParserAccess> m_ParserProvider;

    /// <summary>
    /// The backing field of the property "ParserAccess".
    /// </summary>
    private IParserAccess m_ParserAccess;

    /// <summary>
    /// The backing field of the property "OPNSImportOptions".
    /// </summary>
    private SWImportOptions m_OPNSImportOptions;

    /// <summary>
    /// The provider for the <see cref="IIdentInfo"/>.
    /// </summary>
    private Func<IIdentInfo> m_IdentInfoProvider;

    /// <summary>
    /// The ident info.
    /// </summary>
    private IIdentInfo m_IdentInfo;
    /// <summary>
    /// Initializes a new instance of the <see cref="FactoryForIdentsEOMDependency" /> class.
    /// </summary>
    /// <exception cref="T:System.ArgumentNullException">
    /// <paramref name="identManager" />
    /// is <see langword="null" />.
    /// </exception>
    /// <exception cref="T:System.ArgumentNullException">
    /// <paramref name="libService" />
    /// is <see langword="null" />.
    /// </exception>
    /// <exception cref="T:System.ArgumentNullException">
    /// <paramref name="interfaceCreator" />
    /// is <see langword="null" />.
    /// </exception>
    /// <exception cref="T:System.ArgumentNullException">
    /// <paramref name="codeBlock" />
    /// is <see langword="null" />.
    /// </exception>
    /// <exception cref="T:System.ArgumentNullException">
    /// <paramref name="syntaxCheckProvider" />
    /// is <see langword="null" />.
    /// </exception>
    /// <exception cref="T:System.ArgumentNullException">
    /// <paramref name="stringToOperandSoftwareTypeConverter" />
    /// is <see langword="null" />.
    /// </exception>
    /// <exception cref="T:System.ArgumentNullException">
    /// <paramref name="factoryForIdentDataEOM" />
    /// is <see langword="null" />.
    /// </exception>
    /// <exception cref="T:System.ArgumentNullException">
    /// <paramref name="parserProvider" />
    /// is <see langword="null" />.
    /// </exception>
    /// <exception cref="T:System.ArgumentNullException">
    /// <paramref name="identInfoProvider" />
    /// is <see langword="null" />.
    /// </exception>
    public FactoryForIdentsEOMDependency(IIdentManager identManager,
     IBlockInterfaceInfoContainerCreation interfaceCreator,
     VELVOTROLibraryServiceInternal libService,
     LibraryElementNamespace libraryNamespace,
     ICodeBlock codeBlock,
     Func<ISyntaxCheck> syntaxCheckProvider,
     Func<string, ISplSwType> stringToOperandSoftwareTypeConverter,
     IFactoryForIdentDataEOM factoryForIdentDataEOM,
     Func<IParserAccess> parserProvider,
     SWImportOptions opnsImportOptions,
     Func<IIdentInfo> identInfoProvider)
    {
      // libraryNamespace and opnsImportOptions are not checked for null; every other argument is
      // required.
      if (identManager == null)
      {
        throw new ArgumentNullException("identManager");
      }

      if (interfaceCreator == null)
      {
        throw new ArgumentNullException("interfaceCreator");
      }

      if (libService == null)
      {
        throw new ArgumentNullException("libService");
      }

      if (codeBlock == null)
      {
        throw new ArgumentNullException("codeBlock");
      }

      if (syntaxCheckProvider == null)
      {
        throw new ArgumentNullException("syntaxCheckProvider");
      }

      if (stringToOperandSoftwareTypeConverter == null)
      {
        throw new ArgumentNullException("stringToOperandSoftwareTypeConverter");
      }

      if (factoryForIdentDataEOM == null)
      {
        throw new ArgumentNullException("factoryForIdentDataEOM");
      }

      if (parserProvider == null)
      {
        throw new ArgumentNullException("parserProvider");
      }

      if (identInfoProvider == null)
      {
        throw new ArgumentNullException("identInfoProvider");
      }

      m_IdentManager = identManager;
      m_InterfaceCreator = interfaceCreator;
      m_LibService = libService;
      m_LibraryNamespace = libraryNamespace;
      m_CodeBlock = codeBlock;
      // The syntax check, parser access and ident info are held as providers and only invoked on
      // first property access, so constructing the dependency does not create them.
      m_SyntaxCheckProvider = syntaxCheckProvider;
      m_StringToOperandSoftwareTypeConverter = stringToOperandSoftwareTypeConverter;
      m_FactoryForIdentDataEOM = factoryForIdentDataEOM;
      m_ParserProvider = parserProvider;
      m_OPNSImportOptions = opnsImportOptions;
      m_IdentInfoProvider = identInfoProvider;
    }

    /// <summary>
    /// Gets the identifier manager.
    /// </summary>
    /// <value>The ident manager.</value>
    public IIdentManager IdentManager
    {
      get { return m_IdentManager; }
    }

    /// <summary>
    /// Gets the interface creator.
    /// </summary>
    /// <value>The interface creator.</value>
    public IBlockInterfaceInfoContainerCreation InterfaceCreator
    {
      get { return m_InterfaceCreator; }
    }

    /// <summary>
    /// Gets the library service.
    /// </summary>
    /// <value>The library service.</value>
    public VELVOTROLibraryServiceInternal LibService
    {
      get { return m_LibService; }
    }

    /// <summary>
    /// Gets the library namespace.
    /// </summary>
    /// <value>The library namespace.</value>
    public LibraryElementNamespace LibraryNamespace
    {
      get { return m_LibraryNamespace; }
    }

    /// <summary>
    /// Gets the code block.
    /// </summary>
    /// <value>The code block.</value>
    public ICodeBlock CodeBlock
    {
      get { return m_CodeBlock; }
    }

    /// <summary>
    /// Gets the syntax check. 
    /// </summary>
    /// <value>The syntax check.</value>
    /// <exception cref="T:Siemens.Simatic.Lang.FLDiagram.DOLInternal.IdentDataEOM.Exception.IdentDataEOMException">
    /// The provided syntaxCheckProvider does not return an ISyntaxCheck instance.
    /// </exception>
    public ISyntaxCheck SyntaxCheck
    {
      // Lazily resolved once and then reused; a null from the provider throws instead of being
      // stored, so the next access calls the provider again.
      get
      {
        if (m_SyntaxCheck == null)
        {
          // The provider runs on the first access and again after any access where it returned
          // null.
          m_SyntaxCheck = m_SyntaxCheckProvider();
          if (m_SyntaxCheck == null)
          {
            throw new IdentDataEOMException("The provided syntaxCheckProvider does not return an ISyntaxCheck instance.");
          }
        }

        return m_SyntaxCheck;
      }
    }

    /// <summary>
    /// Gets the converter from string to operand software type.
    /// </summary>
    /// <value>The converter from string to operand software type.</value>
    public Func<string, ISplSwType> StringToOperandSoftwareTypeConverter
    {
      get { return m_StringToOperandSoftwareTypeConverter; }
    }

    /// <summary>
    /// Gets the factory for ident data EOM.
    /// </summary>
    /// <value>The factory for ident data EOM.</value>
    public IFactoryForIdentDataEOM FactoryForIdentDataEOM
    {
      get { return m_FactoryForIdentDataEOM; }
    }

    /// <summary>
    /// Gets the parser access. 
    /// </summary>
    /// <value>The parser access.</value>
    /// <exception cref="T:Siemens.Simatic.Lang.FLDiagram.DOLInternal.IdentDataEOM.Exception.IdentDataEOMException">
    /// The provided parser provider does not return an IParserAccess instance.
    /// </exception>
    public IParserAccess ParserAccess
    {
      get
      {
        // Same lazy pattern as SyntaxCheck: the first non-null parser access is kept for the
        // lifetime of this dependency.
        if (m_ParserAccess == null)
        {
          m_ParserAccess = m_ParserProvider();
          if (m_ParserAccess == null)
          {
            throw new IdentDataEOMException("The provided parser provider does not return an IParserAccess instance.");
          }
        }

        return m_ParserAccess;
      }
    }

    /// <summary>
    /// Gets the OPNS import options.
    /// </summary>
    /// <value>The OPNS import options.</value>
    public SWImportOptions OPNSImportOptions
    {
      get { return m_OPNSImportOptions; }
    }

    /// <summary>
    /// Gets the IIdentInfo.
    /// </summary>
    /// <value>The IIdentInfo.</value>
    /// <exception cref="T:Siemens.Simatic.Lang.FLDiagram.DOLInternal.IdentDataEOM.Exception.IdentDataEOMException">The identInfoProvider does not return an IIdentInfo instance.</exception>
    public IIdentInfo IdentInfo
    {
      get
      {
        // Same lazy pattern: the provider is called until it yields a non-null ident info, which
        // is then reused.
        if (m_IdentInfo == null)
        {
          m_IdentInfo = m_IdentInfoProvider();
          if (m_IdentInfo == null)
          {
            throw new IdentDataEOMException("The identInfoProvider does not return an IIdentInfo instance.");
          }
        }

        return m_IdentInfo;
      }
    }
  }
}
