using System;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.VatService;
using Siemens.TechTrace.Device.Plc.CultureVariant;
using Siemens.TechTrace.Editor.Common;

namespace Siemens.TechTrace.Device.Plc.S71500.IdentHandling
{
    /// <summary>
    /// Special Ident which handles the trigger ident.
    /// </summary>
    internal sealed class DeviceConfigurationTriggerIdent : DeviceConfigurationIdent
    {
        #region Fields

        private uint m_TypeLength;
        private TypeClass m_DataType = TypeClass.NoType;
        private string m_DataTypeName = string.Empty;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="DeviceConfigurationTriggerIdent" /> class.
        /// </summary>
        /// <param name="services">The services.</param>
        /// <param name="persistent">Set to true to create a persistent ident.</param>
        /// <param name="netId">The net id.</param>
        internal DeviceConfigurationTriggerIdent(IServiceProvider services, bool persistent, int netId)
            : base(services, persistent, netId, new MultiLanguageString("TriggerTagInvalid", typeof(Resources)))
        {
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the name of the ident.
        /// </summary>
        /// <value>The name.</value>
        public string MnemonicAddress
        {
            get
            {
                var operand = Ident as IOperand;
                // Unlike the signal ident, a deleted operand is not checked here, so its absolute
                // address is still returned.
                if (operand == null)
                {
                    return Address;
                }

                return operand.AbsDispString;
            }
        }

        /// <summary>
        /// Gets the type of the date time.
        /// </summary>
        /// <value>The type of the date time.</value>
        public TypeClass DataType
        {
            get
            {
                return m_DataType;
            }
        }

        /// <summary>
        /// Gets the length of the operand (bit length).
        /// </summary>
        /// <value>The length of the type.</value>
        public uint TypeLength
        {
            get 
            { 
                return m_TypeLength; 
            }
        }

        /// <summary>
        /// Gets the name of the datatype.
        /// </summary>
        /// <value>The name of the type.</value>
        public string DataTypeName
        {
            get
            {
                return m_DataTypeName;
            }
        }

        #endregion

        #region Methods

        /// <inheritdoc />
        protected internal override bool IsIdentSupported(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, IVatSyntaxCheck syntaxCheck)
        {
            var operand = DeviceConfigurationIdent.ValidateSimaticStorage(ident, syntaxCheck);
            return operand != null;
        }

        /// <inheritdoc />
        protected internal override bool TryGetValuesFromIdent(Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ident, IVatSyntaxCheck syntaxCheck)
        {
            var shres = DeviceConfigurationIdent.ValidateSimaticStorage(ident, syntaxCheck);
            if (shres != null)
            {
                var internationalAddress = GetInternationalAddress(shres);
                var name = string.Empty;
                if (syntaxCheck != null)
                {
                    name = syntaxCheck.GetSymbolStringForIdent(ident);
                }
                else if (!string.IsNullOrWhiteSpace(ident.Name) || string.IsNullOrWhiteSpace(internationalAddress))
                {
                    name = ident.Display();
                }

                SetTagInformation(name, internationalAddress);
                m_DataType = shres.Type.TypeClass;
                m_DataTypeName = shres.Type.Name;
                // BitSize is converted to whole bytes by integer division, so 32 bits gives 4 and
                // a 1-bit BOOL gives 0.
                m_TypeLength = (uint)(shres.BitSize / 8);
                return true;
            }

            else
            {
                // Failure resets the type to NoType with length 0 and keeps the display text of
                // the ident, or the current name when the ident is null.
                SetTagInformation(ident != null ? ident.Display() : base.Name, string.Empty);
                m_DataType = TypeClass.NoType;
                m_DataTypeName = string.Empty;
                m_TypeLength = 0;
                return false;
            }
        }

        #endregion
    }
}
