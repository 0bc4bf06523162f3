using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;


using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;

using Siemens.Welrator.Lang.FLDiagram.DOL.Fragment;

using Siemens.Welrator.Lang.FLDiagram.DOL.TypedLists;

using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDWrapper;
using PLI=Siemens.Welrator.PlcLanguages.PLInterface;
using PinNames = Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames;





namespace Siemens.Welrator.Lang.FLDiagram.DOL.NetElement.Pins
{
    /// <summary>
    /// Base for pin definitions. It holds the key, the family, a per-fragment-type table of code
    /// generators and an optional cross-reference access kind. Subclasses supply direction, type
    /// and the other descriptive properties.
    /// </summary>
    internal abstract class BasePin :
        IFLDPinInstance, IHasKey<IFLDPartConnectionInternalUId>, IPin
    {
        #region fields
        IFLDPartConnectionInternalUId m_UId;
        IFLDFamily                    m_Family;

        GenerateCode[]                m_GenerateArray;
        Nullable<CrossRefAccessKind> m_AccessKind;
        #endregion

        #region public abstract attributes

        public abstract bool              IsParameter
        {
            get;
        }
        public abstract PinDirection      Dir
        {
            get;
            set;
        }
        public abstract Section           Section
        {
            get;
            set;
        }
        public abstract Cardinality       Card
        {
            get;
            set;
        }
        public abstract TypeClass         Type
        {
            get;
            set;
        }
        public abstract String            Name
        {
            get;
        }
        public abstract String            TemplateReferenceType
        {
            get;
        }
        public abstract String            TemplateReferenceCardinality
        {
            get;
        }
        public abstract ISplSwType        FixedType
        {
            get;
        }

        #endregion

        #region constructors

        /// <summary>
        /// Constructor that takes a pin connection as a key for the pin
        /// </summary>
        /// <param name="key">The key of the pin</param>
        public BasePin(IFLDPartConnectionInternalUId key)
        {
            this.m_UId = key;
            // One generator slot per FragmentType value. Set indexes straight into this array.
            m_GenerateArray = new GenerateCode[(int)FragmentType.LastType];

        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public BasePin()
        {
            // This constructor leaves the pin without a key or generator array. Init must run
            // before Set or the IPin members are used.
            this.m_UId = null;
            m_GenerateArray = null;
        }

        /// <summary>
        /// Copy constructor. The generator array is shared with the source pin, not copied, so Set
        /// on either pin changes both.
        /// </summary>
        public BasePin(IFLDPinInstance right)
        {
            if (right == null)
            {
                throw new ArgumentNullException("right");
            }
            this.m_UId = right.UId;
            this.m_Family = right.Family;
            this.m_GenerateArray = right.GenerateArray;
            this.m_AccessKind = right.AccessKind;
        }
        #endregion
        
        /// <summary>
        /// Public property to get the key of the pin in wire list and list item
        /// </summary>
        public IFLDPartConnectionInternalUId UId
        {
            get 
            {
                return this.m_UId;
            }

        }

        /// <summary>
        /// Gets or sets family of this part
        /// </summary>
        public IFLDFamily Family
        {
            get
            {
                return m_Family;
            }
            set
            {
                m_Family = value;
            }
        }

        /// <summary>
        /// Public property to access the parameter for jump instructions
        /// </summary>
        public GenerateCode[] GenerateArray
        {
            get { return m_GenerateArray; }
            set { m_GenerateArray = value; }
        }

        /// <summary>
        /// Returns flag Instructions has an output on left side.
        /// </summary>
        public bool IsInDir
        {
            get
            {
                PinDirection dir = this.Dir;
                // InOut counts as an input direction as well.
                return (dir == PinDirection.Input || dir == PinDirection.InOut);
            }
        }

        public virtual PLI.ILibraryParameterInfo LibParameter
        {
            get
            {
                return null;
            }
        }

        public virtual IList<PLI.DataTypeConditions> DataTypeConditions
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Get a reference to the block parameter info.
        /// </summary>
        public IBlockParameterInfo CallParameter
        {
            // This always returns null here. CREFPin hides this member with its own property, so
            // the result depends on the static type used for the call.
            get
            {
                return null;
            }
        }
        public Nullable<CrossRefAccessKind> AccessKind
        {
            get
            {
                return m_AccessKind;
            }
            set
            {
                m_AccessKind = value;
            } 
        }

        #region Methods
        /// <summary>
        /// Initialization for non pre-initialized instances
        /// </summary>
        /// <param name="key">The key of the pin</param>
        public void Init(IFLDPartConnectionInternalUId key)
        {
            // Init is meant only for instances built with the default constructor. Calling it
            // otherwise still overwrites the key and the generator array.
            if (this.m_UId != null || m_GenerateArray != null)
            {
                new NetException("Wrong call");
            }
            this.m_UId = key;
            m_GenerateArray = new GenerateCode[(int)FragmentType.LastType];
        }

        /// <summary>
        /// Fills the generate array
        /// </summary>
        /// <param name="generator">The fragment type to set the code for</param>
        /// <param name="code">The code to set</param>
        public void Set(FragmentType generator, GenerateCode code)
        {
            // Throws if Init has not run, because the array is still null.
            m_GenerateArray[(int)generator] = code;
        }

        /// <summary>
        /// Returns a string description of the part.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder("");
            // An unset key prints as an empty name.
            sb.Append("UId: " + (m_UId != null ? m_UId.Name.ToString() : ""));
            sb.Append(", ");
            sb.Append("Type: " + this.Type.ToString());
            sb.Append(", ");
            sb.Append("PinDirection: " + this.Dir.ToString());
            sb.Append(", ");
            sb.Append("Cardinality: " + this.Card.ToString());
            sb.Append(", ");
            sb.Append("Family: " + (m_Family != null ? m_Family.Type.ToString(): ""));
            sb.Append(", ");
            sb.Append("{" + this.GetType().ToString() + "}");
            return sb.ToString();;
        }

        /// <summary>
        /// Returns if part accepts a boolean value.
        /// </summary>
        public bool AcceptsBool()
        {
            if (this.Type == TypeClass.BOOL)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region IPin
        TypeClass IPin.OperandType
        {
            get { return this.Type; }
        }

        PinDirection IPin.Direction
        {
            get
            {
                return this.Dir;
            }
        }

        /// <summary>
        /// indicates, if a pin is numbered, means its name has the form (ENO = 2)
        /// </summary>
        public Boolean IsNumbered
        {
            get
            {
                // A pin with no key counts as not numbered.
                if (m_UId != null)
                {
                    return m_UId.PinNumber.HasValue;
                }
                return false;
            }
        }

        PinNames IPin.PinName
        {
            get 
            {
                // Dereferences the key without a check, so the pin must have a key.
                return this.m_UId.Name;
            }
        }

        int IPin.PinNumber
        {
            get
            {
                // An unnumbered pin reports 0, so 0 does not prove the pin has a number.
                return this.m_UId.PinNumber.GetValueOrDefault();
            }
        }
        #endregion
    }
}
