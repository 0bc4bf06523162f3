namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData
{
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

    /// <summary>
    /// This class is the 'External Object Model' representation of
    /// the 'IndirectAccessDataEOM' type.
    /// </summary>
    internal class IndirectAccessDataEOM : IIndirectAccessDataEOM, ITypeDataEOM
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="IndirectAccessDataEOM"/> class.
        /// </summary>
        public IndirectAccessDataEOM()
        {
        }

        #region Properties

        /// <summary>
        /// Gets the bitoffset of the symbol; this information is available, if
        /// the 'Access Modifier \ Bit Access' flag is set.
        /// </summary>
        public uint? BitOffset
        {
            // Null means no bit access; zero is a valid offset and is not the same as null.
            get;
            set;
        }

        /// <summary>
        /// Gets the accessed symbol.
        /// In combination with the information about the type and potentially
        /// of the bit offset, it describes indirect access of the 48 bit pointer.
        /// </summary>
        public IIdentDataEOM AccessedSymbol
        {
            // Points back to a full ident, so an indirect access can nest another ident, including
            // another indirect access.
            get;
            set;
        }

        /// <summary>
        /// Gets the type name of the indirect access.
        /// </summary>
        public string Type
        {
            get;
            set;
        }

        #endregion
    }
}
