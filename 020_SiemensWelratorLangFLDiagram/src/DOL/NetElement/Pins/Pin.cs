using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Pins;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Pins
{
    /// <summary>
    /// A pin of an instruction or block or a variable used in a connection. 
    /// </summary>
    class Pin : BasePin, IFLDPinInstance
    {
        private PinDirection m_Dir;
        private Section m_Section;
        private TypeClass m_Type;
        private readonly bool m_IsParameter;

        public override bool IsParameter { get { return m_IsParameter; } }
        public override PinDirection Dir
        {
            get
            {
                return m_Dir;
            }
            set
            {
                m_Dir = value;
            }
        }
        public override Section Section { get { return m_Section; } set { m_Section = value; } }
        /// <summary>
        /// Defaults to ExactOne through the m_Card initializer below, unless the copy constructor
        /// or a setter overrides it.
        /// </summary>
        public override Cardinality Card { get { return m_Card; } set { m_Card = value; } }
        public override TypeClass Type { get { return m_Type; }  set { m_Type = value; } }
        private Cardinality m_Card = Cardinality.ExactOne;

        /// <summary>
        /// pin without parameter.
        /// </summary>
        /// <param name="key">pin uid.</param>
        public Pin(IFLDPartConnectionInternalUId key, bool isParameter = false)
        : base(key)
        {
            m_IsParameter = isParameter;
        }

        /// <summary>
        /// Default constructor.
        /// </summary>
        public Pin()
        {
            m_IsParameter = false;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="right">have to be not null.</param>
        public Pin(IFLDPinInstance right)
        : base(right)
        {
            // The check runs only after the base constructor has already received right, so it
            // protects the field copies here and nothing before them.
            if (right == null)
                throw new ArgumentNullException(nameof(right));

            // Copies the resolved values rather than any derivation, so a copy of an LREFPin keeps
            // the cardinality and type it had at that moment.
            m_Dir = right.Dir;
            m_Section = right.Section;
            m_Card = right.Card;
            m_Type = right.Type;
            m_IsParameter = right.IsParameter;
        }

        /// <summary>
        /// Gets the name of this parameter.
        /// </summary>
        public override string Name { get { return UId.ToString().ToUpperInvariant(); } }

        /// <summary>
        /// Gets the template-id type if this pin is associatet with a template-id-operand e.g. : any_bool, any_int, any_real, dint.
        /// </summary>
        public override string TemplateReferenceType { get { return Family == null || !Family.TryGetTemplateAssociatedWithPin(TemplateType.TemplateTypeAssignment, UId, out string templType) ? null : templType; } }

        /// <summary>
        /// Gets the template-id cardinality e.g. 1..any, optional.
        /// </summary>
        public override string TemplateReferenceCardinality { get { return Family == null || !Family.TryGetTemplateAssociatedWithPin(TemplateType.TemplateTypeCardinality, UId, out string templCard) ? null : templCard; } }

        /// <summary>
        /// Built from the stored type class with forOperand set to false, the form used for a pin
        /// rather than an operand.
        /// </summary>
        public override ISplSwType FixedType { get { return m_Type.ToOperandSoftwareType(); } }
    }
}
