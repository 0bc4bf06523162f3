namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData
{
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

    /// <summary>
    /// This class is the base class for the 'External Object Model' representation
    /// of the 'SystemTypeDataEOM' and 'UserTypeDataEOM' types.
    /// </summary>
    internal abstract class SystemOrUserTypeDataEOM
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SystemOrUserTypeDataEOM"/> class.
        /// </summary>
        public SystemOrUserTypeDataEOM()
        {
        }

        #region Properties

        /// <summary>
        /// Gets the block number.
        /// </summary>
        public int? BlockNumber
        {
            // Null means no block number is known, which is distinct from block number zero.
            get;
            set;
        }

        /// <summary>
        /// Gets the block type.
        /// </summary>
        public BlockClass? BlockType
        {
            // Nullable so that an unknown block class is distinct from any enum value.
            get;
            set;
        }

        /// <summary>
        /// Gets the name of the type.
        /// </summary>
        public string Name
        {
            // Shared by system and user types; the subclass decides which kind it is.
            get;
            set;
        }

        #endregion
    }
}
