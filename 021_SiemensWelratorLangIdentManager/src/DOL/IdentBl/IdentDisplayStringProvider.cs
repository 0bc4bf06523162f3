/*
 * Produces ident display strings by forwarding each request to LexicalIdentString together with
 * the strategy given at construction, so the injected IIdentDisplayStringStrategy decides how
 * names are rendered. Most overloads come in pairs: one fetches mnemonic constants from
 * m_MnemonicConstantsProvider on every call, and the other uses the IMnemonicConstants passed in.
 * Calls that take no IdentStringConfiguration build a fresh default one each time.
 * ComputeSymbolFromAccessPath builds access objects from parallel arrays before rendering them.
 * ComputeSymbolOfFirstAccessObject calls the strategy directly.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    internal class IdentDisplayStringProvider : IIdentDisplayStringProviderPrivate, IIdentDisplayStringProvider
    {
        private readonly IMnemonicConstantsProvider m_MnemonicConstantsProvider;
        /// <summary>
        /// Assigned only in the constructor of this class; every rendering call passes it on to
        /// LexicalIdentString.
        /// </summary>
        private IIdentDisplayStringStrategy m_DisplayStringStrategy;

        public IdentDisplayStringProvider(IMnemonicConstantsProvider mnemonicConstantsProvider, IIdentDisplayStringStrategy identDisplayStringStrategy)
        {
            // Both dependencies are required, so construction fails with ArgumentNullException
            // instead of failing on first use.
            m_MnemonicConstantsProvider = mnemonicConstantsProvider ?? throw new ArgumentNullException(nameof(mnemonicConstantsProvider));
            m_DisplayStringStrategy = identDisplayStringStrategy ?? throw new ArgumentNullException(nameof(identDisplayStringStrategy));
        }

        #region serialization
        public string GetDisplayStringForComplexIdent(ISimaticStorage ident, OperandScope scope, AccessModifier modifier)
        {
            // Mnemonic constants are fetched from the provider on every call rather than cached
            // here.
            var displayString = LexicalIdentString.GetComplexLexicalIdent(ident, scope, modifier, m_MnemonicConstantsProvider.GetMnemonicConstants(),
                new IdentStringConfiguration(), m_DisplayStringStrategy);

            return displayString;
        }

        /// <summary>
        /// Behaves like the overload above but uses caller-supplied mnemonic constants and never
        /// touches m_MnemonicConstantsProvider.
        /// </summary>
        public string GetDisplayStringForComplexIdent(ISimaticStorage ident, IMnemonicConstants mnemonic, OperandScope scope, AccessModifier modifier)
        {
            var displayString = LexicalIdentString.GetComplexLexicalIdent(ident, scope, modifier, mnemonic, new IdentStringConfiguration(), m_DisplayStringStrategy);

            return displayString;
        }

        public string GetDisplayString(IIdent ident, IdentStringConfiguration identStringConfiguration)
        {
            var displayString = LexicalIdentString.GetLexicalIdentString(ident, m_MnemonicConstantsProvider.GetMnemonicConstants(),
                identStringConfiguration, m_DisplayStringStrategy);

            return displayString;
        }

        public string GetDisplayString(IIdent ident, IMnemonicConstants mnemonic, IdentStringConfiguration identStringConfiguration)
        {
            var displayString = LexicalIdentString.GetLexicalIdentString(ident, mnemonic, identStringConfiguration, m_DisplayStringStrategy);

            return displayString;
        }

        public void AppendIndexString(StringBuilder sb, int[] indexRefIds, IBaseIdentManager identManager)
        {
            // identManager.Get is passed as a method group, so identManager must be non-null;
            // lookups of the index ids go through that delegate.
            LexicalIdentString.AppendIndexString(sb, indexRefIds, identManager.Get, m_MnemonicConstantsProvider.GetMnemonicConstants(), new IdentStringConfiguration(),
                m_DisplayStringStrategy);
        }

        public void AppendIndexString(StringBuilder sb, int[] indexRefIds, IBaseIdentManager identManager, IMnemonicConstants mnemonic)
        {
            LexicalIdentString.AppendIndexString(sb, indexRefIds, identManager.Get, mnemonic, new IdentStringConfiguration(), m_DisplayStringStrategy);
        }

        public string ComputeSymbolFromAccessPath(OperandScope scope, string[] pathStrings, int[][] indexRefIds, DerefFlags[] deRefFlags, Func<int, IIdent> getIdentFunc,
            AccessModifier modifier, IMnemonicConstants mnemonicConstants, IdentStringConfiguration identStringConfiguration, bool firstPathElementContainsNamespace,
            SimpleAccessModifier simpleAccessModifier = SimpleAccessModifier.None)
        {
            // The four array and function arguments are checked first, and a null one throws;
            // other references such as mnemonicConstants are passed on unchecked.
            if (pathStrings == null)
            {
                throw new ArgumentNullException(nameof(pathStrings));
            }
            if (indexRefIds == null)
            {
                throw new ArgumentNullException(nameof(indexRefIds));
            }
            if (deRefFlags == null)
            {
                throw new ArgumentNullException(nameof(deRefFlags));
            }
            if (getIdentFunc == null)
            {
                throw new ArgumentNullException(nameof(getIdentFunc));
            }
            // Mismatched or empty arrays return null instead of throwing, so callers must handle a
            // null result; for example, three path strings with two index arrays yield null.
            if (pathStrings.Length != indexRefIds.Length || pathStrings.Length != deRefFlags.Length || pathStrings.Length == 0)
            {
                return null; // Info: inconsistent input arrays
            }

            var storageSB = new StringBuilder();
            var accessObjectList = new List<IBaseAccessObject>();
            // Element i of each array forms one access object, so path strings, index ids and
            // deref flags must line up by position.
            for (var i = 0; i < pathStrings.Length; i++)
            {
                var ao = new AccessObject(pathStrings[i], indexRefIds[i], deRefFlags[i]);
                accessObjectList.Add(ao);
            }

            // The rendered text is written into storageSB rather than returned.
            LexicalIdentString.GetLexicalIdentString(string.Empty, scope, modifier, storageSB, accessObjectList.ToArray(), getIdentFunc, mnemonicConstants, identStringConfiguration,
                firstPathElementContainsNamespace, string.Empty, m_DisplayStringStrategy);
            // Only the simple access modifier is inserted at this step, with AccessModifier.None;
            // modifier itself was already passed to LexicalIdentString above.
            return DisplayStringUtilities.InsertModifier(storageSB.ToString(), simpleAccessModifier, AccessModifier.None);
        }

        public string ComputeSymbolOfFirstAccessObject(string name, OperandScope scope, bool containsNamespace)
        {
            // The caller namespace is passed as empty, so with either dispatching strategy only
            // containsNamespace decides between legacy and namespace-aware rendering.
            return m_DisplayStringStrategy.ComputeDisplayOfFirstAccessObject(name, scope, containsNamespace, string.Empty);
        }

        #endregion
    }
}
