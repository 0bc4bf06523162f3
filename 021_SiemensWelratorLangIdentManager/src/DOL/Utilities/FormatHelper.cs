using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.ValueFormatting;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Utilities
{
    /// <summary>
    /// Helper class which wraps calls to Siemens.Simatic.Lang.ValueFormatting
    /// </summary>
    internal sealed class FormatHelper
    {
        /// <summary>
        /// Both arguments share one mnemonic provider, so setting the mnemonic here changes what
        /// the formatter sees on its next call.
        /// </summary>
        private FormatHelper(IValueFormatter valueFormatter, MutableMnemonicProvider mnemonicProvider)
        {
            ValueFormatter = valueFormatter;
            MnemonicProvider = mnemonicProvider;
        }

        /// <summary>
        /// Retrieves value and format of a constant.
        /// </summary>
        /// <param name="constantValue">The constant for which the format is to be retrieved.</param>
        /// <param name="dataType"> The data type of the Ident</param>
        /// <param name="mnemonic">The mnemonic setting.</param>
        /// <param name="formatFlags">The flags used to format the constant. </param>
        public string FormatConstant(IInitInfo constantValue, TypeClass dataType, Mnemonic mnemonic, FormatFlags formatFlags)
        {
            // The mnemonic must be set before formatting because the formatter reads it from the
            // shared provider; calls from several threads on one instance could interfere with
            // each other.
            MnemonicProvider.SetMnemonic(mnemonic);
            // The constant's own stored format is used, so only the mnemonic and flags vary per
            // call.
            return ValueFormatter.Format(constantValue.GetValueReader(), dataType, constantValue.ConstantFormat,
                                         formatFlags);
        }

        /// <summary>
        /// Returns the default format for a specific operand type(used for upgrading single constants).
        /// </summary>
        /// <param name="operandType">The operand type for which the default format is to be retrieved.</param>
        /// <returns>The default format.</returns>
        public Format GetDefaultFormat(TypeClass operandType)
        {
            return this.ValueFormatter.GetDefaultFormat(operandType);
        }

        /// <summary>
        /// Creates a instance of FormatHelper.
        /// </summary>
        /// <param name="dlcManager">The design layer component manager.</param>
        /// <returns>The new instance.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// dlcManager is a null reference.
        /// </exception>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
            MessageId = "0", Justification = "Usage of CodeContracts.")]
        public static FormatHelper New(IDlcManager dlcManager)
        {
            if (dlcManager == null)
            {
                throw new ArgumentNullException("dlcManager");
            }

            // The formatter factory is loaded by name through the design layer component manager;
            // the cast throws if the loaded component does not implement the factory interface.
            IValueFormatterFactory factory = (IValueFormatterFactory)dlcManager.Load("Siemens.Simatic.Lang.ValueFormatting.ValueFormatter");
            MutableMnemonicProvider mnemonicProvider = new MutableMnemonicProvider();
            // The same provider instance is handed to the formatter and kept here, which is what
            // lets FormatConstant switch mnemonics per call.
            FormatHelper formatHelper = new FormatHelper(factory.CreateValueFormatter(mnemonicProvider, factory.GetDefaultSymbolProvider()), mnemonicProvider);

            System.Diagnostics.Debug.Assert(formatHelper != null, "Post-condition failed. return value.");
            return formatHelper;
        }

        /// <summary>
        /// Creates a instance of FormatHelper.
        /// </summary>
        /// <param name="coreObject">The Sl program core object.</param>
        /// <returns>The new instance.</returns>
        /// <exception cref="System.ArgumentNullException">
        /// coreObject is a null reference.
        /// </exception>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods",
            MessageId = "0", Justification = "Usage of CodeContracts.")]
        public static FormatHelper New(ICoreObject coreObject)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException("coreObject");
            }

            // Resolves the component manager from the object's working context and delegates to
            // the other factory method.
            return New(coreObject.GetWorkingContext().DlcManager);
        }

        private MutableMnemonicProvider MnemonicProvider{get;}

        private IValueFormatter ValueFormatter { get; }

        /// <summary>
        /// Holds a settable mnemonic so one formatter can serve calls with different mnemonic
        /// settings; it starts at the enum's default value until first set.
        /// </summary>
        private sealed class MutableMnemonicProvider : IMnemonicProvider
        {
            public Mnemonic GetMnemonic()
            {
                return Mnemonic;
            }

            public void SetMnemonic(Mnemonic mnemonic)
            {
                Mnemonic = mnemonic;
            }

            private Mnemonic Mnemonic { get; set; }
        }
    }
}
