namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    using System;
    using DOL = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
    using BlockLogic = Siemens.Welrator.PlcLanguages.BlockLogic;
    // The type, not its namespace: the namespace ...Public.BlockInterface.DOLExternal would hide an alias of that name.
    using ParameterArea = Siemens.Welrator.Lang.BlockInterface.DOLExternal.ParameterArea;

    using PublicUse = Siemens.Welrator.Lang.Infrastructure.ComponentContracts.PublicUseAttribute;

    /// <summary>
    /// Allows to lookup a memberblock in the interface through memory offsets.
    /// </summary>
    [PublicUse]
    public class AbsoluteAccess
    {
        /// <summary>
        /// construct absolute access using classfications.
        /// </summary>
        /// <param name="operandType">Classification-Table.</param>
        /// <param name="baseOffset">base.</param>
        /// <param name="relativeOffset">rel.</param>
        /// <returns>absolute access.</returns>
        public static AbsoluteAccess GeneralAccess(DOL.TypeClass operandType, int baseOffset, int relativeOffset)
        {
            return new AbsoluteAccess(operandType, baseOffset, relativeOffset);
        }

        /// <summary>
        /// construct absolute access using classifications with no base offset.
        /// </summary>
        /// <param name="operandType">classificaion table.</param>
        /// <param name="relativeOffset">rel.</param>
        /// <returns>absolute access.</returns>
        public static AbsoluteAccess GeneralAccess(DOL.TypeClass operandType, int relativeOffset)
        {
            // Passes relativeOffset as the base offset and 0 as the relative offset, so BaseOffset
            // holds the offset and RelativeOffset is always 0 for this overload.
            return GeneralAccess(operandType, relativeOffset, 0);
        }

        /// <summary>
        /// Factory method allows to lookup an arbitrary region in any block.
        /// <para>Use to lookup <b>Datatypes</b>.</para>
        /// <para>reloffset and bitsize must be a nonzero value and must not be larger then 2^31 -1. </para>
        /// </summary>
        /// <param name="reloffset">The byte offset in the block.</param>
        /// <param name="bitsize">The length (bitsize) of the memory region.</param>
        /// <returns>absolute access.</returns>
        public static AbsoluteAccess DatatypeAccess(uint reloffset, uint bitsize)
        {
            // The cast to int wraps values above 2^31-1 to negative offsets, which is why
            // reloffset must stay within that range. TargetType is Undefined so the lookup is not
            // restricted to a type class.
            AbsoluteAccess absoluteAccess = GeneralAccess(DOL.TypeClass.Undefined, (int)reloffset).HavingSize(bitsize);
            return absoluteAccess;
        }

        /// <summary>
        /// specify target with absoluteAccessTarget.
        /// </summary>
        /// <param name="target">target area.</param>
        /// <returns>IAbsoluteAccess.</returns>
        public AbsoluteAccess Into(AbsoluteAccessTarget target)
        {
            // Mutates this instance and returns it for chaining, so a shared AbsoluteAccess
            // changes for every holder.
            this.Target = target;
            return this;
        }

        /// <summary>
        /// Select the realm that shall be used for subsequent API operations.
        /// </summary>
        /// <param name="area">VarsAreaData, VarsAreaLocal or VarsAreaPara.</param>
        /// <returns>IAbsoluteAccess.</returns>
        public AbsoluteAccess Into(PLInterface.VarsArea area)
        {
            switch (area)
            {
                // Data maps to the classic realm, so this overload and the ParameterArea overload
                // can both produce ClassicRealm.
                case PLInterface.VarsArea.VarsAreaData: this.Target = AbsoluteAccessTarget.ClassicRealm; break;
                case PLInterface.VarsArea.VarsAreaLocal: this.Target = AbsoluteAccessTarget.Local; break;
                case PLInterface.VarsArea.VarsAreaPara: this.Target = AbsoluteAccessTarget.Parameter; break;
                // Any area other than these three throws, and Target keeps its previous value.
                default: throw new ArgumentException("unknown vars area: " + area);
            }

            return this;
        }


        /// <summary>
        /// specify parameter area.
        /// </summary>
        /// <param name="parameterArea">parametes.</param>
        /// <returns>absolute access.</returns>
        public AbsoluteAccess Into(ParameterArea parameterArea)
        {
            switch (parameterArea)
            {
                case ParameterArea.ClassicRealm:
                    this.Target = AbsoluteAccessTarget.ClassicRealm;
                    break;
                case ParameterArea.RetainRealm:
                    this.Target = AbsoluteAccessTarget.RetainRealm;
                    break;
                case ParameterArea.VolatileRealm:
                    this.Target = AbsoluteAccessTarget.VolatileRealm;
                    break;
                default:
                    // RetainRealm and VolatileRealm are reachable only through this overload.
                    throw new ArgumentException("unexpected parameter area: " + parameterArea);
            }

            return this;
        }

        /// <summary>
        /// Mandatory. Denote the memory size of the operand to lookup.
        /// </summary>
        /// <param name="bitSize">bit size.</param>
        /// <returns>IAbsoluteAccess.</returns>
        public AbsoluteAccess HavingSize(uint bitSize)
        {
            this.BitSize = bitSize;
            return this;
        }

        /// <summary>
        /// Denote the memory size of the operand to lookup using <see cref="Ident.OperandWidth"/> enumeration.
        /// </summary>
        /// <param name="operandWidth">width of the operand.</param>
        /// <param name="bitSize">optional bit size.</param>
        /// <returns>IAbsoluteAccess.</returns>
        public AbsoluteAccess HavingSize(Ident.OperandWidth operandWidth, uint bitSize  = 0)
        {
            // Replaces any size set earlier. With several HavingSize calls, only the last one
            // counts.
            this.BitSize = GetWidth(operandWidth, bitSize);
            return this;
        }

        /// <summary>
        /// Optional. Only consider the structs having the given struct count.
        /// </summary>
        /// <param name="structCount">structure count.</param>
        /// <returns>IAbsoluteAccess.</returns>
        public AbsoluteAccess WithStructCount(int structCount)
        {
            this.StructCount = structCount;
            return this;
        }
 
        /// <summary>
        /// Perform the query.
        /// </summary>
        /// <param name="view">block view.</param>
        /// <returns>access lookup result.</returns>
        public IAccessLookupResult Lookup(IMemberView view)
        {
            if (view == null)
            {
                throw new ArgumentNullException("view", "The parameter must not be null!");
            }

            // The null check must come first, because view.Block would otherwise throw a
            // NullReferenceException instead of naming the parameter.
            return this.Lookup(view.Block);
        }

        /// <summary>
        /// Perform the query.
        /// </summary>
        /// <param name="block">core object.</param>
        /// <returns>access lookup result.</returns>
        public IAccessLookupResult Lookup(Siemens.Automation.ObjectFrame.ICoreObject block)
        {
            // No null check here; a null from the conversion is rejected by the overload below as
            // ArgumentNullException("block").
            return Lookup(BlockLogic.IecplUtilities.GetIECPLObject(block));
        }

        /// <summary>
        /// Perform the query.
        /// </summary>
        /// <param name="block">block.</param>
        /// <returns>access lookup result.</returns>
        public IAccessLookupResult Lookup(BlockLogic.IIECPLObject block)
        {
            if (block == null)
            {
                throw new ArgumentNullException("block");
            }

            // The direct cast throws InvalidCastException if the service is not an
            // IAbsoluteAccessLookup. If GetService returns null, the next line throws
            // NullReferenceException.
            IAbsoluteAccessLookup absoluteAccessLookup = (IAbsoluteAccessLookup)block.BlockInterface.GetService(typeof(IAbsoluteAccessLookup));
            // Hands over this whole instance, so Target, BitSize and StructCount must be set
            // before Lookup is called.
            return absoluteAccessLookup.PerformAbsoluteLookup(this);
        }

        /// <summary>
        /// Gets the target.
        /// </summary>
        /// <value>
        /// The target.
        /// </value>
        public AbsoluteAccessTarget Target { get; private set; }      
        
        /// <summary>
        /// refers to ClassificationTable.
        /// </summary>
        /// <value>targettype.</value>
        public DOL.TypeClass TargetType { get; }

        /// <summary>
        /// Gets the baseoffset.
        /// </summary>
        /// <value>relative offset in block </value>        
        public int BaseOffset { get; }   
     
        /// <summary>
        /// Gets the relative offset.
        /// </summary>
        /// <value>
        /// The absolute offset in ..
        /// </value>
        public int RelativeOffset { get; }        

        /// <summary>
        /// Gets the size of the bit.
        /// </summary>
        /// <value>
        /// The size of the bit.
        /// </value>
        public uint BitSize { get; private set; }

        /// <summary>
        /// Gets the struct count.
        /// </summary>
        /// <value>
        /// The struct count.
        /// </value>
        public int StructCount { get; private set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="AbsoluteAccess"/> class.
        /// </summary>
        /// <param name="operandType">type of the operand.</param>
        /// <param name="baseOffset">base offset.</param>
        /// <param name="relativeOffset">rel offset.</param>
        protected AbsoluteAccess(DOL.TypeClass operandType, int baseOffset, int relativeOffset)
        {
            this.TargetType = operandType;
            this.BaseOffset = baseOffset;
            this.RelativeOffset = relativeOffset;
        }

        /// <summary>
        /// translate operandwidth into bitlen.
        /// </summary>
        /// <param name="ow">operand type kind.</param>
        /// <param name="bitLen">bit len.</param>
        /// <returns>resulting bitlen.</returns>
        private static uint GetWidth(Ident.OperandWidth ow, uint bitLen)
        {
            switch (ow)
            {
                case Ident.OperandWidth.WBit: return 1;
                case Ident.OperandWidth.WByte: return 8;
                case Ident.OperandWidth.WWord: return 16;
                case Ident.OperandWidth.WDWord: return 32;
                // WDInt maps to 64 bits here, while WDWord maps to 32.
                case Ident.OperandWidth.WDInt: return 64;
                // WVoid returns 0 and ignores bitLen. Only widths not listed here fall through to
                // the caller's bitLen.
                case Ident.OperandWidth.WVoid: return 0;
                default:
                    break;
            }

            // For an unlisted width with the default bitLen of 0, BitSize ends up as 0.
            return bitLen;
        }
    }
}
