using System;
using System.Collections.Generic;
using System.Drawing;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using SyntaxCheckReason = Siemens.Welrator.PlcLanguages.PLInterface.SyntaxCheckReason;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.SyntaxCheck
{
    /// <summary>
    /// Class encapsulates the implementation of ICheckOperand.
    /// </summary>
    internal class FlgCheckOperand : IFlgCheckOperand
    {
        /// <summary>
        /// All members forward to this instance, so reads and writes act on the wrapped object
        /// directly.
        /// </summary>
        private readonly ICheckOperand m_CheckOperand;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlgCheckOperand"/> class.
        /// </summary>
        /// <param name="checkOperand">The check operand encapsulated by this instance.</param>
        public FlgCheckOperand(ICheckOperand checkOperand)
        {
            // Null is rejected here so that no member has to guard against a missing inner object.
            m_CheckOperand = checkOperand ?? throw new ArgumentNullException(nameof(checkOperand));
        }

        /// <summary>
        /// Absolute
        /// </summary>
        public string Absolute
        {
            get
            {
                return m_CheckOperand.Absolute;
            }

            set
            {
                m_CheckOperand.Absolute = value;
            }
        }

        /// <summary>
        /// Conversion type for the <see cref="FlgCheckOperand.Operand"/>
        /// </summary>
        public ConversionType Conversion
        {
            get
            {
                return m_CheckOperand.Conversion;
            }

            set
            {
                m_CheckOperand.Conversion = value;
            }
        }

        /// <summary>
        /// Highlight
        /// </summary>
        public IEnumerable<CharacterRange> Highlight
        {
            get
            {
                return m_CheckOperand.Highlight;
            }

            set
            {
                m_CheckOperand.Highlight = value;
            }
        }

        /// <summary>
        /// Missing ident string.
        /// </summary>
        public string MissingIdentString
        {
            get
            {
                return m_CheckOperand.MissingIdentString;
            }

            set
            {
                m_CheckOperand.MissingIdentString = value;
            }
        }

        /// <summary>
        /// true if for the current <see cref="FlgCheckOperand.Operand"/> a new symbol has been generated.
        /// </summary>
        public bool NewSymbol
        {
            get
            {
                return m_CheckOperand.NewSymbol;
            }

            set
            {
                m_CheckOperand.NewSymbol = value;
            }
        }

        /// <summary>
        /// The checked <code>IFlgOperand</code>
        /// </summary>
        public IFLGOperand Operand
        {
            get
            {
                return m_CheckOperand.Operand;
            }
        }

        /// <summary>
        /// Reason why the operand is checked
        /// </summary>
        public FlgSyntaxCheckReason Reason
        {
            get
            {
                // Load, edit, save and type-related rechecks all map to Recheck, and only
                // UserCheck maps to User. Any SyntaxCheckReason added later throws until it is
                // mapped here.
                switch (m_CheckOperand.Reason)
                {
                    case SyntaxCheckReason.ImportFromIEC:
                    case SyntaxCheckReason.Open:
                    case SyntaxCheckReason.Paste:
                    case SyntaxCheckReason.PropertyChanged:
                    case SyntaxCheckReason.Save:
                    case SyntaxCheckReason.TypeCheckOptionChanged:
                    case SyntaxCheckReason.ArrayIndexOutOfRange:
                    case SyntaxCheckReason.StringWrongElementLength:
                    case SyntaxCheckReason.ElementWrongDatatype:
                        return FlgSyntaxCheckReason.Recheck;
                    case SyntaxCheckReason.UserCheck:
                        return FlgSyntaxCheckReason.User;
                    default:
                        throw new NotImplementedException($"Unhandled SyntaxCheckReason: {m_CheckOperand.Reason}");
                }
            }
        }

        /// <summary>
        /// Sets the reference ID determined to correctly cross reference the operand
        /// </summary>
        public int RefId
        {
            get
            {
                return m_CheckOperand.RefId;
            }

            set
            {
                m_CheckOperand.RefId = value;
            }
        }

        /// <summary>
        /// The POAs symbol
        /// </summary>
        public string Symbol
        {
            get
            {
                return m_CheckOperand.Symbol;
            }

            set
            {
                m_CheckOperand.Symbol = value;
            }
        }

        /// <summary>
        /// Text user typed in, usually <code>(<see cref="Symbol"/>)</code>
        /// </summary>
        public string Text
        {
            get
            {
                return m_CheckOperand.Text;
            }
        }

        /// <summary>
        /// Type check rule.
        /// </summary>
        public TypeCheckType TypeCheckType
        {
            get
            {
                return m_CheckOperand.TypeCheckType;
            }
        }

        /// <summary>
        /// true if <see cref="FlgCheckOperand.Symbol"/> is considered valid; otherwise false.
        /// </summary>
        public bool Valid
        {
            get
            {
                return m_CheckOperand.Valid;
            }

            set
            {
                m_CheckOperand.Valid = value;
            }
        }

        /// <summary>
        /// true if there are warnings reported during syntax check; otherwise false.
        /// </summary>
        public bool Warning
        {
            get
            {
                return m_CheckOperand.Warning;
            }

            set
            {
                m_CheckOperand.Warning = value;
            }
        }

        /// <summary>
        /// Enqueues the recheck.
        /// </summary>
        /// <param name="uId">The u id.</param>
        /// <param name="netId">The net id.</param>
        public void EnqueueRecheck(int uId, int netId)
        {
            m_CheckOperand.EnqueueRecheck(uId, netId);
        }
    }

    /// <summary>
    /// Class encapsulates the implementation of IIdentification.
    /// </summary>
    internal class FlgIdentification : IFlgIdentification
    {
        /// <summary>
        /// Kept as given; the properties cast its values on each read.
        /// </summary>
        private readonly Siemens.Welrator.PlcLanguages.PLInterface.IIdentification m_Identification;

        /// <summary>
        /// Initializes a new instance of the <see cref="FlgIdentification"/> class.
        /// </summary>
        /// <param name="identification">Identification object.</param>
        public FlgIdentification(Siemens.Welrator.PlcLanguages.PLInterface.IIdentification identification)
        {
            // Null is rejected here so the properties can dereference the inner object without
            // checks.
            if (null == identification)
            {
                throw new ArgumentNullException(nameof(identification));
            }

            m_Identification = identification;
        }

        /// <summary>
        /// Gets ContextIdentifier.
        /// </summary>
        public Siemens.Welrator.PlcLanguages.BlockLogic.IBlock ContextIdentifier
        {
            get
            {
                // The as cast yields null when the context identifier is not an IBlock, rather
                // than throwing.
                return m_Identification.ContextIdentifier as Siemens.Welrator.PlcLanguages.BlockLogic.IBlock;
            }
        }

        /// <summary>
        /// Gets DataTag.
        /// </summary>
        public Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit DataTag
        {
            get
            {
                // The as cast yields null when the data tag is not an ICompileUnit.
                return m_Identification.DataTag as Siemens.Welrator.PlcLanguages.BlockLogic.ICompileUnit;
            }
        }
    }
}
