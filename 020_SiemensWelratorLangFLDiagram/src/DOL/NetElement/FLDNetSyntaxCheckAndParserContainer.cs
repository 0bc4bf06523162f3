/*
 * Keeps one shared syntax check for FLD networks, plus a parser taken from it, and hands them out
 * to clients that register first. Register issues a cookie and returns an IDisposable that gives
 * the cookie back. When the last cookie comes back, the cached syntax check is dropped. The syntax
 * check is fetched lazily from the compile unit's parent. Each Operand call locks a parser and
 * forwards its errors to the error logger while locked. It then unsubscribes and unlocks on
 * dispose. Parser, SyntaxCheck, GetIECTypeCheckInFLG and Operand throw NetException unless at
 * least one registration is outstanding.
 */
using FLDInterface = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using IdentDOLExternal = Siemens.Welrator.Lang.IdentManager.DOLExternal;
using IdentDOLInternal = Siemens.Welrator.Lang.IdentManager.DOLInternal;
using PlcLanguages = Siemens.Welrator.PlcLanguages;

#pragma warning disable 1591
#pragma warning disable 6054
#pragma warning disable 6055
#pragma warning disable 6058
#pragma warning disable 6059
#pragma warning disable 6062
#pragma warning disable 6063
#pragma warning disable 6250
namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement
{
    internal class FLDNetSyntaxCheckAndParserContainer : FLDInterface.IFLDNetSyntaxCheckAndParserContainer, INetParser
    {
        /// <summary>
        /// The cookie count is the registration count: it gates every public member and decides
        /// when m_SyntaxCheck is released.
        /// </summary>
        private readonly BaseCookieProvider m_BaseCookieProvider;
        /// <summary>
        /// Null until first needed while registered, and reset to null when the registration count
        /// falls to zero.
        /// </summary>
        private PlcLanguages.PLInterface.ISyntaxCheckInternal m_SyntaxCheck;

        public FLDNetSyntaxCheckAndParserContainer(PlcLanguages.BlockLogic.ICompileUnit compileUnit, IdentDOLInternal.Workflow.IIdentManager identManager, PlcLanguages.BlockLogic.IErrorLogger errorLogger)
        {
            if (compileUnit == null)
            {
                throw new System.ArgumentNullException("compileUnit");
            }
            if (identManager == null)
            {
                throw new System.ArgumentNullException("identManager");
            }
            if (errorLogger == null)
            {
                throw new System.ArgumentNullException("errorLogger");
            }
            CompileUnit = compileUnit;
            IdentManager = identManager;
            m_BaseCookieProvider = new BaseCookieProvider();
            ErrorLogger = errorLogger;
        }

        private PlcLanguages.BlockLogic.ICompileUnit CompileUnit { get; }

        private IdentDOLInternal.Workflow.IIdentManager IdentManager { get; }

        private PlcLanguages.BlockLogic.IErrorLogger ErrorLogger { get; }

        /// <summary>
        /// Runs when an IDisposable from Register is disposed.
        /// </summary>
        private void ReturnCookie(int cookie)
        {
            // Skipped when nothing is registered, so returning a cookie then changes nothing.
            if (m_BaseCookieProvider.Count > 0)
            {
                m_BaseCookieProvider.ReturnCookie(cookie);
                if (m_BaseCookieProvider.Count == 0)
                {
                    // Clearing the cache makes the next registration fetch and configure a fresh
                    // syntax check.
                    m_SyntaxCheck = null;
                }
            }
        }

        private int GetNewCookie()
        {
            return m_BaseCookieProvider.GetNewCookie();
        }

        private bool SyntaxCheckAndParserExist()
        {
            return m_SyntaxCheck != null;
        }

        private void GetSyntaxCheckAndParser()
        {
            // Does nothing without a registration or when a syntax check is already cached.
            if (m_BaseCookieProvider.Count != 0 && !SyntaxCheckAndParserExist())
            {
                if (m_SyntaxCheck == null)
                {
                    // CompileUnit.Parent must be an ILanguageServiceProvider, or the cast throws
                    // InvalidCastException.
                    m_SyntaxCheck = (PlcLanguages.PLInterface.ISyntaxCheckInternal)((PlcLanguages.PLInterface.ILanguageServiceProvider)CompileUnit.Parent).GetLanguageService(typeof(PlcLanguages.BlockLogic.IFLGCompileSyntaxCheck));
                    if (m_SyntaxCheck == null)
                    {
                        throw new NetException(string.Format("The language service {0}, was not provided from the Block.", typeof(PlcLanguages.BlockLogic.IFLGCompileSyntaxCheck).Name));
                    }
                    // Called while registered, so the CheckRegistered inside GetIECTypeCheckInFLG
                    // passes.
                    m_SyntaxCheck.IecTypecheckInFLG = GetIECTypeCheckInFLG();
                    m_SyntaxCheck.IdentManager = (IdentDOLExternal.Workflow.IIdentManagerExternal)IdentManager;
                }
                // GetParserInstance casts m_SyntaxCheck to ISyntaxCheckParserSupplier, so an
                // unsuitable service is rejected here instead of failing later with a cast error.
                if (!(m_SyntaxCheck is PlcLanguages.BlockLogic.ISyntaxCheckParserSupplier))
                {
                    throw new NetException(string.Format("The SyntaxCheck does not implement the {0} interface. But this interface is mandatory here!", typeof(PlcLanguages.BlockLogic.ISyntaxCheckParserSupplier).Name));
                }
            }
        }

        private void ErrReportIncremental(PlcLanguages.PLInterface.LanguageEventArgs e)
        {
            ErrorLogger.ChildErrorReport(e);
        }

        private DisposableContainer<PlcLanguages.BlockLogic.IParserInternal> GetParserLockInternal()
        {
            // Relies on m_SyntaxCheck being set; GetParserLock guarantees this before calling.
            PlcLanguages.BlockLogic.IParserInternal parser = GetParserInstance(CompileUnit.Mnemonic);
            if (!parser.Lock())
            {
                throw new NetException("Cannot lock parser");
            }
            parser.IdentManager = IdentManager;
            parser.CompileUnit = CompileUnit;
            // The release action removes this handler again, so repeated Operand calls don't stack
            // subscriptions on a reused parser.
            parser.OnError += ErrReportIncremental;
            parser.FeedbackContext = ErrorLogger.FeedbackContext;
            return CreateReleaseParserLock(parser);
        }

        private PlcLanguages.BlockLogic.IParserInternal GetParserInstance(Siemens.Automation.DomainModel.Mnemonic mnemonic)
        {
            return ((PlcLanguages.BlockLogic.ISyntaxCheckParserSupplier)m_SyntaxCheck).GetParser(CompileUnit, mnemonic);
        }

        private DisposableContainer<PlcLanguages.BlockLogic.IParserInternal> CreateReleaseParserLock(PlcLanguages.BlockLogic.IParserInternal parser)
        {
            // The lambda captures the parser, so disposal unsubscribes and unlocks exactly the
            // instance locked here.
            return new DisposableContainer<PlcLanguages.BlockLogic.IParserInternal>(parser, () =>
            {
                parser.OnError -= ErrReportIncremental;
                parser.Unlock();
            });
        }

        private void CheckRegistered()
        {
            if (m_BaseCookieProvider.Count == 0)
            {
                throw new NetException("No one is registered.");
            }
        }

        /// <summary>
        /// Each call takes its own cookie, so several clients can hold registrations at once and
        /// the cache lives until all have disposed theirs.
        /// </summary>
        public System.IDisposable Register()
        {
            int newCookie = GetNewCookie();
            return PlcLanguages.Utilities.OnDispose.Invoke(() => ReturnCookie(newCookie));
        }

        private DisposableContainer<PlcLanguages.BlockLogic.IParserInternal> GetParserLock()
        {
            CheckRegistered();
            if (!SyntaxCheckAndParserExist())
            {
                GetSyntaxCheckAndParser();
            }
            return GetParserLockInternal();
        }

        public INetParser Parser
        {
            get
            {
                CheckRegistered();
                if (!SyntaxCheckAndParserExist())
                {
                    GetSyntaxCheckAndParser();
                }
                return this;
            }
        }

        /// <summary>
        /// Returns true unless the compile unit's parent is an ICodeBlock, in which case the
        /// block's IECCheck attribute decides.
        /// </summary>
        public bool GetIECTypeCheckInFLG()
        {
            CheckRegistered();
            bool iecTypeCheck = true;
            if (CompileUnit != null && CompileUnit.Parent != null && CompileUnit.Parent is PlcLanguages.BlockLogic.ICodeBlock)
            {
                iecTypeCheck = ((PlcLanguages.BlockLogic.IBlockBase)CompileUnit.Parent).GetBlockAttribute(PlcLanguages.PLInterface.BlockAttribute.IECCheck);
            }
            return iecTypeCheck;
        }

        public PlcLanguages.PLInterface.ISyntaxCheckInternal SyntaxCheck
        {
            get
            {
                CheckRegistered();
                if (!SyntaxCheckAndParserExist())
                {
                    GetSyntaxCheckAndParser();
                }
                return m_SyntaxCheck;
            }
        }

        /// <summary>
        /// Resolves an operand name to an ident through a freshly locked parser, reporting error
        /// columns through errColumns.
        /// </summary>
        public bool Operand(string name, out IdentDOLExternal.Ident.IIdent ident, out int[] errColumns, System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLoc)
        {
            CheckRegistered();
            bool result;
            // The using block unlocks the parser and detaches the error handler even when the
            // parser's Operand throws.
            using (DisposableContainer<PlcLanguages.BlockLogic.IParserInternal> parserLock = GetParserLock())
            {
                result = parserLock.Data.Operand(name, out ident, out errColumns, xrefLoc);
            }
            return result;
        }

        /// <summary>
        /// Same as the overload above, but it also passes the expected type class and true to the
        /// parser.
        /// </summary>
        public bool Operand(string name, out IdentDOLExternal.Ident.IIdent ident, out int[] errColumns, System.Nullable<Siemens.Welrator.Lang.CrossReference.DOLExternal.CrossRefLocation> xrefLoc, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass expectedType)
        {
            CheckRegistered();
            bool result;
            using (DisposableContainer<PlcLanguages.BlockLogic.IParserInternal> parserLock = GetParserLock())
            {
                result = parserLock.Data.Operand(name, out ident, out errColumns, xrefLoc, expectedType, true);
            }
            return result;
        }

        /// <summary>
        /// Ties a value to a cleanup action. Dispose runs the action at most once, because Data is
        /// cleared afterwards.
        /// </summary>
        private sealed class DisposableContainer<TData> : System.IDisposable where TData : class
        {
            private readonly System.Action m_DisposeAction;

            public TData Data { get; private set; }
            public DisposableContainer(TData data, System.Action disposeAction)
            {
                if (disposeAction == null)
                {
                    throw new System.ArgumentNullException("disposeAction");
                }
                m_DisposeAction = disposeAction;
                Data = data;
            }

            public void Dispose()
            {
                // A container built with null data never runs its action, and a second Dispose
                // finds Data null and does nothing.
                if (Data != null)
                {
                    m_DisposeAction();
                    Data = default(TData);
                }
            }
        }
    }
}
#pragma warning restore 1591
#pragma warning restore 6054
#pragma warning restore 6055
#pragma warning restore 6058
#pragma warning restore 6059
#pragma warning restore 6062
#pragma warning restore 6063
#pragma warning restore 6250
