/*
 * Bundles the collaborators that type-conversion helpers need into one object that does not change
 * after construction. The constructor checks each of its eleven arguments for null and stores it.
 * Seven are handed out unchanged through properties, and four factories are reached only through
 * methods. CreateNewInstructionCompilerReference and CreateCompilerTempIdentProvider run their
 * factory on each call and turn a null result into an InvalidOperationException, so callers always
 * get a value. The two exception methods only build an exception from a message; throwing it is
 * left to the caller.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl.Dependency
{
  internal class ConvertHelperBaseDependency : IConvertHelperBaseDependency
  {
    /// <summary>
    /// Maps a source reference to the reference returned by CreateNewInstructionCompilerReference.
    /// It is reached only through that method, so its null check on the result always applies.
    /// </summary>
    private readonly Func<IReference, IReference> m_InstructionCompilerReferenceFactory;
    private readonly IIdentInfo m_IdentInfo;
    private readonly IIdentManager m_IdentManager;
    private readonly IBlock m_Block;
    /// <summary>
    /// Handed out unchanged by the MC7UidProvider property; this class never invokes it.
    /// </summary>
    private readonly Func<int, int> m_MC7UidProvider;
    /// <summary>
    /// Invoked anew on every CreateCompilerTempIdentProvider call; nothing is cached here, so each
    /// call yields whatever the factory returns at that time.
    /// </summary>
    private readonly Func<ICompilerTempIdentProvider> m_CompilerTempIdentProviderFactory;
    private readonly ICompilerUtility m_CompilerUtility;
    private readonly IInstructionInfoManagerInternal m_InstructionInfoManager;
    /// <summary>
    /// Both exception factories take a message and are used only by the two CreateNew...Exception
    /// methods: this one by CreateNewPlusExpandException, the next by
    /// CreateNewInstructionCompilerException.
    /// </summary>
    private readonly Func<string, Exception> m_PlusExpandExceptionFactory;
    private readonly Func<string, Exception> m_PlusInstructionCompilerException;
    private readonly IIdentFactoryExtensions m_IdentFactoryExtensions;

    public ConvertHelperBaseDependency(
      Func<IReference, IReference> instructionCompilerReferenceFactory, // provide IInstructionCompilerReference
      IIdentInfo identInfo,
      IIdentManager identManager,
      IBlock block,
      Func<int, int> mc7UidProvider,                 // provide MC7UID      
      Func<ICompilerTempIdentProvider> compilerTempIdentProviderFactory,
      ICompilerUtility compilerUtility,
      IInstructionInfoManagerInternal instructionInfoManager,
      Func<string, Exception> plusExpandExceptionFactory,
      Func<string, Exception> plusInstructionCompilerException,
      IIdentFactoryExtensions identFactoryExtensions
    )
    {
      // Every argument is mandatory. A null fails here at construction, so the members below can
      // use the stored fields without their own null checks.
      if (instructionCompilerReferenceFactory == null) throw new ArgumentNullException("instructionCompilerReferenceFactory");
      if (identInfo == null) throw new ArgumentNullException("identInfo");
      if (identManager == null) throw new ArgumentNullException("identManager");
      if (block == null) throw new ArgumentNullException("block");
      if (mc7UidProvider == null) throw new ArgumentNullException("mc7UidProvider");
      if (compilerTempIdentProviderFactory == null) throw new ArgumentNullException("compilerTempIdentProviderFactory");
      if (compilerUtility == null) throw new ArgumentNullException("compilerUtility");
      if (instructionInfoManager == null) throw new ArgumentNullException("instructionInfoManager");
      if (plusExpandExceptionFactory == null) throw new ArgumentNullException("plusExpandExceptionFactory");
      if (plusInstructionCompilerException == null) throw new ArgumentNullException("plusInstructionCompilerException");
      if (identFactoryExtensions == null) throw new ArgumentNullException("identFactoryExtensions");

      m_InstructionCompilerReferenceFactory = instructionCompilerReferenceFactory;
      m_IdentInfo = identInfo;
      m_IdentManager = identManager;
      m_Block = block;
      m_MC7UidProvider = mc7UidProvider;
      m_CompilerTempIdentProviderFactory = compilerTempIdentProviderFactory;
      m_CompilerUtility = compilerUtility;
      m_InstructionInfoManager = instructionInfoManager;
      m_PlusExpandExceptionFactory = plusExpandExceptionFactory;
      m_PlusInstructionCompilerException = plusInstructionCompilerException;
      m_IdentFactoryExtensions = identFactoryExtensions;
    }

    public IIdentInfo IdentInfo
    {
      get { return this.m_IdentInfo; }
    }

    public IIdentManager IdentManager
    {
      get { return this.m_IdentManager; }
    }

    public IBlock Block
    {
      get { return this.m_Block; }
    }

    public Func<int, int> MC7UidProvider
    {
      get { return this.m_MC7UidProvider; }
    }
    
    public ICompilerUtility CompilerUtility
    {
      get { return this.m_CompilerUtility; }
    }

    public IInstructionInfoManagerInternal InstructionInfoManager
    {
      get { return this.m_InstructionInfoManager; }
    }

    public IIdentFactoryExtensions IdentFactoryExtensions
    {
      get { return this.m_IdentFactoryExtensions; }
    }

    public IReference CreateNewInstructionCompilerReference(IReference source)
    {
      // The source is passed straight to the factory and is not checked here, so how a null source
      // is handled depends only on the factory.
      IReference instRef = this.m_InstructionCompilerReferenceFactory.Invoke(source);
      // A null from the factory becomes an InvalidOperationException, so callers never receive
      // null.
      if (instRef == null) throw new InvalidOperationException("missing IReference instance");
      return instRef;
    }

    public ICompilerTempIdentProvider CreateCompilerTempIdentProvider()
    {
      ICompilerTempIdentProvider instance =  this.m_CompilerTempIdentProviderFactory.Invoke();
      if (instance == null) throw new InvalidOperationException("missing ICompilerTempIdentProvider instance");
      return instance;
    }

    public Exception CreateNewPlusExpandException(string message)
    {
      // Only creates the exception and returns the factory's result directly; the caller decides
      // whether to throw it.
      return this.m_PlusExpandExceptionFactory.Invoke(message);
    }
    public Exception CreateNewInstructionCompilerException(string message)
    {
      return this.m_PlusInstructionCompilerException.Invoke(message);
    }

  }
}
