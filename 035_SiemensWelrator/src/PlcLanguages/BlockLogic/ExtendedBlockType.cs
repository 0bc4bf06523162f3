using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    using Lang.BlockHandling.DOLExternal;
    using Lang.Model.Blocks;
    using Lang.Types.DOLExternal.TypeSystem;
    using Automation.ObjectFrame;
    using Automation.ObjectFrame.Extensions;
    using Lang.Infrastructure.ComponentContracts;
    using DataBlockTechnology = Siemens.Welrator.Lang.BlockHandling.DOLExternal.DataBlockTechnology;

    // Konsolidierung: Diese DM für Controller ist ein aufwändiges Konstrukt
    // Der Name löst die Probleme nur zum Teil. DB bleibt z.B. überladen.
    // Die Eigenschaften sollten durch Methoden vom Code entkoppelt werden

    /// <summary>
    /// Represent the kind of a block, AWL source or a structure.
    /// </summary>
    [PublicUse]
    public struct ExtendedBlockType : IEquatable<ExtendedBlockType>
    {
        /// <summary>
        /// Block is undefined (i.e. not one of the other values).
        /// </summary>
        /// <value>Undef</value>
        static public ExtendedBlockType Undef { get { return new ExtendedBlockType(BlockClass.Undefined); } }

        /// <summary>
        /// Block is a code block and an organization block.
        /// </summary>
        /// <value>OB</value>
        static public ExtendedBlockType OB { get { return new ExtendedBlockType(BlockClass.OB); } }

        /// <summary>
        /// Block is a data block (and no global data block).
        /// </summary>
        /// <value>DB</value>
        static public ExtendedBlockType DB { get { return new ExtendedBlockType(BlockClass.DB, DataBlockTechnology.Standard); } }
        
        /// <summary>
        /// Block is a database containing technological objects (TA).
        /// </summary>
        /// <value>TADB</value>
        public static ExtendedBlockType TA_DB { get { return new ExtendedBlockType(BlockClass.DB, DataBlockTechnology.TA); } }
        
        /// <summary>
        /// Block is as technology DB
        /// </summary>
        /// <value>TODB</value>
        public static ExtendedBlockType TO_DB { get { return new ExtendedBlockType(BlockClass.DB, DataBlockTechnology.TO); } }
        #region construction helpers

        /// <summary>
        /// Construct a block type instance from a block.
        /// </summary>
        /// <param name="block">An instance of a block or structure implementing the INode interface.</param>
        /// <returns>The constructed block type instance.</returns>
        [Obsolete("Please avoid using ICoreObject and use the domain interface IIECPLObject instead.")]
        static public ExtendedBlockType GetFromCoreBlock(ICoreObject block)
        {
            IGeneralBlockSourceData generalBlockAttributes = block.GetAttributeSet<IGeneralBlockSourceData>(false);
            IGeneralDataBlockSourceData generalDataBlockSourceData = block.GetAttributeSet<IGeneralDataBlockSourceData>(false);

            // The model's block type names the same classes as BlockClass, and its technology has the same codes.
            // Missing attribute sets fall back to Undefined and the default technology. The
            // constructor then normalises the technology: a DB with Undef gets Standard, and every
            // class other than DB gets Undef.
            return new ExtendedBlockType(
                generalBlockAttributes != null ? (BlockClass)Enum.Parse(typeof(BlockClass), generalBlockAttributes.BlockType.ToString()) : BlockClass.Undefined,
                generalDataBlockSourceData != null ? (DataBlockTechnology)(int)generalDataBlockSourceData.Technology : default(DataBlockTechnology)
                );
        }

        #endregion

        #region properties

        /// <summary>
        /// The block class.
        /// </summary>
        public BlockClass BlockType { get; }

        /// <summary>
        /// The data block technology if BlockClass is Data.
        /// </summary>
        public DataBlockTechnology DataBlockTechnology { get; }

        /// <summary>
        /// Returns true if the the block is not undefined or the datablock technology is undefined.
        /// </summary>
        public bool IsDefined
        {
            get
            {
                // IsDefined needs a class other than Undefined, and the technology must match the
                // class: a data block class needs a technology other than Undef, and every other
                // class needs Undef. IsDataBlockType throws for an unknown class value, so this
                // property throws too.
                return BlockType != BlockClass.Undefined && (IsDataBlockType() ^ (DataBlockTechnology == DataBlockTechnology.Undef));
            }
        }

        /// <summary>
        /// Returns true if this type is a code block.
        /// </summary>
        [Obsolete("Please avoid using ICoreObject and use the domain interface IIECPLObject instead.")]
        public bool IsCodeBlock
        {
            get
            {
                // An unknown BlockClass value already throws inside IsDefined before this point.
                if (!IsDefined)
                {
                    return false;
                }

                // Every BlockClass value must appear in one of the two groups. A value added to
                // the enum later reaches default and throws.
                switch (BlockType)
                {
                    case BlockClass.OB:
                    case BlockClass.FC:
                    case BlockClass.FB:
                    case BlockClass.FX:
                    case BlockClass.UDT:
                    case BlockClass.NativeOB:
                        return true;

                    case BlockClass.DB:
                    case BlockClass.DBSdb:
                    case BlockClass.SDB:
                    case BlockClass.CodeOB:
                    case BlockClass.Undefined:
                    case BlockClass.LibraryFB:
                    case BlockClass.LibraryFC:
                    case BlockClass.LibraryUDT:
                        return false;

                    default:
                        throw UnexpectedBlockTypeValue();

                }
            }
        }

        /// <summary>
        /// Returns true if this type is a data block.
        /// </summary>
        [Obsolete("Please avoid using ICoreObject and use the domain interface IIECPLObject instead.")]
        public bool IsDataBlock
        {
            get
            {
                if (!IsDefined)
                {
                    return false;
                }

                return IsDataBlockType();
            }
        }
        /// <summary>
        /// Only DB and DBSdb count as data blocks here, whatever the technology. Keep this list in
        /// step with the switch in IsCodeBlock, because an unlisted value throws.
        /// </summary>
        private bool IsDataBlockType()
        {
            switch (BlockType)
            {
                case BlockClass.OB:
                case BlockClass.FC:
                case BlockClass.FB:
                case BlockClass.FX:
                case BlockClass.UDT:
                    return false;

                case BlockClass.NativeOB:
                    return false;

                case BlockClass.LibraryFB:
                case BlockClass.LibraryFC:
                case BlockClass.LibraryUDT:
                case BlockClass.CodeOB:
                case BlockClass.SDB:
                case BlockClass.Undefined:
                    return false;
                    
                case BlockClass.DB:
                case BlockClass.DBSdb:
                    return true;

                default:
                    throw UnexpectedBlockTypeValue();
            }
        }

        #endregion

        /// <summary>Initializes a new instance of the <see cref="ExtendedBlockType" /> struct.</summary>
        /// <param name="blockType">Type of the block.</param>
        /// <param name="dataBlockTechnology">The data block technology if blockType is ExtendedBlockType.Data.</param>
        public ExtendedBlockType(BlockClass blockType, DataBlockTechnology dataBlockTechnology = DataBlockTechnology.Undef)
        {
            BlockType = blockType;

            // A DB always carries a concrete technology, so new ExtendedBlockType(BlockClass.DB)
            // equals the DB property (Standard).
            if (blockType == BlockClass.DB)
            {
                DataBlockTechnology = dataBlockTechnology == DataBlockTechnology.Undef ? DataBlockTechnology.Standard : dataBlockTechnology;
            }
            else
            {
                // Any technology passed for a class other than DB is dropped. Equality and hashing
                // then depend on the class alone, e.g. (FC, TA) equals (FC, Undef).
                DataBlockTechnology = DataBlockTechnology.Undef;
            }
        }

        /// <summary>Implicit conversion block type.</summary>
        /// <param name="bt">Block type to convert.</param>
        /// <returns>Extended block type.</returns>
        public static implicit operator ExtendedBlockType(BlockClass bt)
        {
            // Goes through the same normalising constructor, so BlockClass.DB converts to DB with
            // Standard technology.
            return new ExtendedBlockType(bt, DataBlockTechnology.Undef);
        }

        #region IEquatable<ExtendedBlockType> Members

        /// <inheritdoc/>
        public bool Equals(ExtendedBlockType other)
        {
            return this.BlockType == other.BlockType &&
                   this.DataBlockTechnology == other.DataBlockTechnology;
        }

        #endregion

        /// <inheritdoc/>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            return (obj is ExtendedBlockType) && this.Equals((ExtendedBlockType)obj);
        }

        /// <inheritdoc/>
        public override int GetHashCode()
        {
            // The class is spread by 397 before the XOR so that the class and technology bits
            // overlap less. For example, class 2 with technology 1 gives 794 ^ 1 = 795.
            int h1 = (int)this.BlockType * 397;
            int h2 = (int)this.DataBlockTechnology;

            return h2 ^ h1;
        }

        /// <summary>Compares two extended block types for equality.</summary>
        /// <param name="left">Block type on the left hand side.</param>
        /// <param name="right">Block type on the right hand side.</param>
        /// <returns>True if both block types are equal.</returns>
        public static bool operator ==(ExtendedBlockType left, ExtendedBlockType right)
        {
            return left.Equals(right);
        }

        /// <summary>Compares two extended block types for inequality.</summary>
        /// <param name="left">Block type on the left hand side.</param>
        /// <param name="right">Block type on the right hand side.</param>
        /// <returns>True if both block types are not equal.</returns>
        public static bool operator !=(ExtendedBlockType left, ExtendedBlockType right)
        {
            return !(left.Equals(right));
        }

        /// <summary>
        /// This method throws itself instead of returning. Callers write "throw
        /// UnexpectedBlockTypeValue()" only so the compiler sees that the switch never falls
        /// through.
        /// </summary>
        private Exception UnexpectedBlockTypeValue()
        {
            throw new InvalidOperationException("Unexpected enum value of property BlockType: " + this.BlockType.ToString());
        }

    }
}
