/*
 * Resolves an operand string to the core object that uses it. FindUsage parses the operand with a
 * temporary ident manager created for the given target, then passes the resulting ident to the
 * cross-reference lookup. The ident manager comes from a factory loaded through the working
 * context and stays registered while parsing and lookup run. The parser comes from the injectable
 * GetParserFacadeMethod or from a default adapter around Parser.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLCrossRef;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.OpenBlockHandling
{
    /// <summary>
    /// Searches for xref usage infos using the parser, IdentManager and XRefLookup
    /// </summary>
    internal class ParserBasedUsageLookup : IUsageLookup
    {
        private readonly IWorkingContext m_WorkingContext;
        private readonly IXRefLookup m_XRefLookup;

        /// <summary>
        /// When set, this delegate supplies the parser for every FindUsage call instead of the
        /// default adapter, so tests can substitute one; it is checked again on each call.
        /// </summary>
        public Func<IParserFacade> GetParserFacadeMethod { get; set; }

        /// <summary>
        /// Both dependencies are required; a null for either throws ArgumentNullException before
        /// any field is assigned.
        /// </summary>
        public ParserBasedUsageLookup(IWorkingContext workingContext, IXRefLookup xRefLookup)
        {
            if(workingContext == null)
            {
                throw new ArgumentNullException("workingContext");
            }
            if(xRefLookup == null)
            {
                throw new ArgumentNullException("xRefLookup");
            }
            m_WorkingContext = workingContext;
            m_XRefLookup = xRefLookup;
        }

        /// <summary>
        /// Returns null, with location left at its default, when parsing fails, yields no ident, or
        /// the lookup reports no success; otherwise it returns the core object of the result's
        /// container and sets location from the result. accessKind is handed to the lookup
        /// unchanged.
        /// </summary>
        public ICoreObject FindUsage(ICoreObject controllerTarget, string operand, out CrossRefLocation location, params CrossRefAccessKind[] accessKind)
        {
            location = default(CrossRefLocation);
            IIdentManager identManager = GetProxyIdentManager(controllerTarget);
            IFeedbackContext feedbackContext = new IecplFeedbackContext();
            // The registration is disposed when the block ends, so the parsed ident is only used
            // while the ident manager is registered.
            using (identManager.Register(IdentManagerRegisterMode.NoReferenceKeeping))
            {
                IParserFacade parser = CreateParser();
                parser.FeedbackContext = feedbackContext;
                parser.IdentManager = identManager;
                // The parser's error array is discarded, and no cross-reference location is
                // supplied.
                if (parser.Operand(operand, out IIdent temporaryIdent, out int[] _,
                    null))
                {
                    // A successful parse can still yield no ident; that case returns null without
                    // querying the lookup.
                    if (temporaryIdent == null)
                    {
                        return null;
                    }

                    IXRefLookupResult xRefLookupResult = m_XRefLookup.FindUsage(temporaryIdent, accessKind);
                    if (xRefLookupResult.Success)
                    {
                        location = xRefLookupResult.Location;
                        return xRefLookupResult.Container.CoreObject;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Support adapter for mocking the parser for testability
        /// </summary>
        private class ParserFacaceAdapter : IParserFacade
        {
            /// <summary>
            /// Each adapter owns its own Parser, built with Mnemonic.StandardAny and true. Because
            /// CreateParser makes a new adapter per call, lookups share no parser state.
            /// </summary>
            private readonly Parser m_Parser = new Parser(Mnemonic.StandardAny, true);
            public IFeedbackContext FeedbackContext
            {
                get { return m_Parser.FeedbackContext; }
                set { m_Parser.FeedbackContext = value; }
            }

            public IIdentManager IdentManager
            {
                get { return m_Parser.IdentManager; }
                set { m_Parser.IdentManager = value; }
            }

            public bool Operand(string operand, out IIdent temporaryIdent, out int[] errors,
                CrossRefLocation? xrefLoc)
            {
                return m_Parser.Operand(operand, out temporaryIdent, out errors, xrefLoc);
            }
        }

        private IParserFacade CreateParser()
        {
            if (GetParserFacadeMethod != null)
            {
                return GetParserFacadeMethod.Invoke();
            }

            return new ParserFacaceAdapter();
        }

        /// <summary>
        /// A fresh temporary ident manager is created on each call from a factory loaded by name
        /// through the DLC manager. Either cast throws InvalidCastException if the loaded object
        /// does not implement the expected interface.
        /// </summary>
        private IIdentManager GetProxyIdentManager(ICoreObject targetCoreObject)
        {
            ITmpIdentManagerFactory tmpIdentManagerFactory = (ITmpIdentManagerFactory)m_WorkingContext.DlcManager.Load("PlcLanguages.IdentManager.TmpIdentManagerFactory");
            return (IIdentManager)tmpIdentManagerFactory.CreateInstance(targetCoreObject);
        }
    }
}
