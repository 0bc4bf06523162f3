/*
 * Specializes the ident for a sample event, using the "SampleEventSelectionError" resource string
 * as its error description. IsIdentSupported and TryGetValuesFromIdent both start from
 * ValidateIdent, so only a valid OB block counts as supported. TryGetValuesFromIdent still fills
 * the name and address for plain operands and other non-null idents and returns true for them, so
 * its result can differ from IsIdentSupported.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.TechTrace.Device.Plc.CultureVariant;

namespace Siemens.TechTrace.Device.Plc.S71500.IdentHandling
{
    /// <summary>
    /// Special Ident which handles the sample event ident.
    /// </summary>
    internal sealed class DeviceConfigurationSampleEventIdent : DeviceConfigurationIdent
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceConfigurationSampleEventIdent" /> class.
        /// </summary>
        /// <param name="services">The services.</param>
        /// <param name="persistent">Set to true to create a persistent ident.</param>
        /// <param name="netId">The net id.</param>
        internal DeviceConfigurationSampleEventIdent(IServiceProvider services, bool persistent, int netId)
            : base(services, persistent, netId, new MultiLanguageString("SampleEventSelectionError", typeof(Resources)))
        {
        }

        /// <inheritdoc />
        protected internal override bool IsIdentSupported(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, IVatSyntaxCheck syntaxCheck)
        {
            var blk = ValidateIdent(ident);
            return blk != null;
        }

        /// <inheritdoc />
        protected internal override bool TryGetValuesFromIdent(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, IVatSyntaxCheck syntaxCheck)
        {
            var blk = ValidateIdent(ident);
            // The symbol string from the syntax-check service is preferred; the block's Display()
            // is the fallback when that service is absent.
            if (blk != null)
            {
                // set name and address
                SetTagInformation(syntaxCheck != null ? syntaxCheck.GetSymbolStringForIdent(ident) : blk.Display(), blk.AbsDispString);
                return true;
            }
            
            // Reached when the ident is not a valid OB block; an operand still supplies a name and
            // its absolute address.
            var operand = ident as IOperand;
            if (operand != null)
            {
                SetTagInformation(syntaxCheck != null ? syntaxCheck.GetSymbolStringForIdent(ident) : operand.Display(), operand.AbsDispString);
                return true;
            }

            // Any other non-null ident keeps only its display text, and the address is cleared.
            if (ident != null)
            {
                SetTagInformation(ident.Display(), string.Empty);
                return true;
            }
            else
            {
                // With no ident, the current Name is kept. After UpdateIdent stores the typed
                // value and parsing fails, that text stays visible while false is returned.
                SetTagInformation(Name, string.Empty);
                return false;
            }
        }

        /// <summary>
        /// Returns the ident as an IOBBlock only if the cast succeeds, the block is valid and its
        /// BlockType is OB; otherwise it returns null.
        /// </summary>
        private IOBBlock ValidateIdent(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident)
        {
            var blk = ident as IOBBlock;
            if (blk == null || !blk.IsValid())
            {
                return null;
            }

            if (blk.BlockType != BlockClass.OB)
            {
                return null;
            }

            return blk;
        }

        #endregion
    }
}
