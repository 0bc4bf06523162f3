using System;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Utilities;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
    /// <summary>
    /// Provides a IMnemonicConstants object for a concrete box using IParseConstants object. IParseConstants object will be requested all 
    /// the time GetMnemonicConstants is called to assure correct IMnemonicConstants object is returned.
    /// </summary>
    internal class MnemonicConstantsProviderDynamic : IMnemonicConstantsProvider
    {
        /// <summary>
        /// Asked on every call, so a change of mnemonics in the parser shows up without rebuilding
        /// the provider.
        /// </summary>
        private readonly IParseConstants m_ConstantParser;

        /// <summary>
        /// Ctor of a MnemonicConstantsProviderDynamic object.
        /// </summary>
        /// <param name="constantParser">The constantParser the provider will use to get the current IMnemonicConstants object.</param>
        internal MnemonicConstantsProviderDynamic(IParseConstants constantParser)
        {
            // Null is rejected here so GetMnemonicConstants need not check it.
            m_ConstantParser = constantParser ?? throw new ArgumentNullException("constantParser");
        }

        /// <summary>
        /// Returns a IMnemonicConstants object.
        /// </summary>
        /// <returns>The IMnemonicConstants object.</returns>
        public IMnemonicConstants GetMnemonicConstants()
        {
            // May return a different object on each call, as the parser's current mnemonics
            // change.
            return m_ConstantParser.MNemonicConstants;
        }
    }

    /// <summary>
    /// Provides a fix IMnemonicConstants object for a concrete object.
    /// </summary>
    internal class MnemonicConstantsProviderStatic : IMnemonicConstantsProvider
    {
        /// <summary>
        /// Fixed at construction; every call returns this same instance.
        /// </summary>
        private readonly IMnemonicConstants m_MnemonicConstants;

        /// <summary>
        /// Ctor of a MnemonicConstantsProviderStatic object.
        /// </summary>
        /// <param name="mnemonicConstants">The object which will be returned by GetMnemonicConstants method.</param>
        internal MnemonicConstantsProviderStatic(IMnemonicConstants mnemonicConstants)
        {
            // Null is rejected so the provider never hands out null.
            m_MnemonicConstants = mnemonicConstants ?? throw new ArgumentNullException("mnemonicConstants");
        }

        /// <summary>
        /// Returns a IMnemonicConstants object.
        /// </summary>
        /// <returns>The IMnemonicConstants object.</returns>
        public IMnemonicConstants GetMnemonicConstants()
        {
            return m_MnemonicConstants;
        }
    }
}
