using System;

using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.PLInterface.DOLInternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

using PLI = Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Pins
{
    /// <summary>
    /// Pin of a call parameter. Name, type, section, cardinality and direction all come from the
    /// called block's parameter info, and their setters throw.
    /// </summary>
    internal class CREFPin: BasePin, IFLDPinInstance, IHasKey<IFLDPartConnectionInternalUId>, IPin
    {
        /// <summary>
        /// BlockParameterInfo of the CREF-Parameter
        /// </summary>
        IBlockParameterInfo m_CallParameter;
        #region constructors

        public CREFPin()
            : base()
        {

        }

        /// <summary>
        /// The isParameter argument is not stored. IsParameter is always true for this class.
        /// </summary>
        public CREFPin(IFLDPartConnectionInternalUId key, bool isParameter, IBlockParameterInfo callParameter)
            : base(key)
        {
            this.m_CallParameter = callParameter;
        }


        public CREFPin(IFLDPinInstance pin, IBlockParameterInfo callParameter)
            : base(pin)
        {
            // The copy constructor keeps the other pin's key, family and generator array, and only
            // attaches the new parameter info.
            this.m_CallParameter = callParameter;
         }
        #endregion

        /// <summary>
        /// Gets or sets the call parameter of the pin.
        /// </summary>
        public new IBlockParameterInfo CallParameter
        {
            get
            {
                return m_CallParameter;
            }
            set
            {
                m_CallParameter = value;
            }
        }

        /// <summary>
        /// Returns the flag IsParameter, which is true, if pin is a parameter of an block instruction
        /// </summary>
        public override bool IsParameter
        {
            get { return true; }
        }

        /// <summary>
        /// Gets the name of the pin
        /// </summary>
        public override String Name
        {
            get
            {
                return CallParameter?.Name;
            }
        }

        /// <summary>
        /// Gets the fixed type of the pin
        /// </summary>
        public override ISplSwType FixedType
        {
            // With no parameter info, the fixed type falls back to the operand software type for
            // TYPE_NOT_DETERMINED.
            get { return CallParameter?.Type ?? TypeSystemUtilities.ToOperandSoftwareType(TypeClass.TYPE_NOT_DETERMINED, false); }
        }

        /// <summary>
        /// Returns the Section of the Pin, to be overrided in subclasses
        /// </summary>
        public override Section Section
        {
            get
            {
                // With no parameter info the section is None. Dir derives from this, so it follows
                // the same fallback.
                return CallParameter?.Section ?? Section.None;
            }
            set
            {
                throw new PartException("The section of an CREF parameter can not be set.");
            }
        }

        /// <summary>
        /// Gets the type of the pin.
        /// </summary>
        public override TypeClass Type
        {
            get
            {
                return CallParameter?.Type.TypeClass ?? TypeClass.TYPE_NOT_DETERMINED;
            }
            set
            {
                throw new PartException("The type of an CREF parameter can not be set.");
            }
        }

        /// <summary>
        /// Gets the cardinality of the pin.
        /// </summary>
        public override Cardinality Card
        {
            get
            {
                // Required parameters are ExactOne. Optional parameters, or a pin with no
                // parameter info, are ZeroOrOne.
                return (CallParameter?.IsRequired == true) ? Cardinality.ExactOne : Cardinality.ZeroOrOne;
            }
            set
            {
                throw new PartException("The card of an CREF parameter can not be set.");
            }
        }

        public override PinDirection Dir
        {
            get
            {
                // Direction is always mapped from the section, so it cannot disagree with the
                // parameter's declared section.
                return SectionToPinDirection.ToPinDirection(Section);
            }
            set
            {
                throw new PartException("The dir of an CREF parameter can not be set.");
            }
        }

        /// <summary>
        /// Gets the template reference cardinality of the pin (not implemented for this pin class).
        /// </summary>
        public override String TemplateReferenceCardinality
        {
            get
            {
                return String.Empty;
            }
        }

        /// <summary>
        /// Gets the template reference type of the pin (not implemented for this pin class).
        /// </summary>
        public override String TemplateReferenceType
        {
            get
            {
                return String.Empty;
            }
        }
    }
}
