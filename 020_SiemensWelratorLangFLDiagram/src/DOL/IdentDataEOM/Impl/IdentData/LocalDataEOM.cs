namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData
{
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
    using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

    /// <summary>
    /// This class is the 'External Object Model' representation of
    /// the 'LocalDataEOM' type.
    /// </summary>
    internal class LocalDataEOM : SymbolPathDataEOM, ILocalDataEOM
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LocalDataEOM"/> class.
        /// </summary>
        /// <param name="identDataFactory">
        /// The factory that creates this object.
        /// </param>
        public LocalDataEOM(IFactoryForIdentDataEOM identDataFactory)
            : base(identDataFactory)
        {
        }

        #region Properties

        /// <summary>
        /// Gets the name of the local variable like <code>#myVar</code>, but
        /// without leading '#' or an array information appended.
        /// </summary>
        public string Name
        {
            // Only the bare name is stored; index data and dereference kinds live in the inherited
            // SymbolPath.
            get;
            set;
        }

        /// <summary>
        /// Gets the bitoffset of the symbol; this information is available, if
        /// the 'Access Modifier \ Bit Access' flag is set.
        /// </summary>
        public uint? BitOffset
        {
            // Null means no bit offset is known; zero is a valid offset.
            get;
            set;
        }

        /// <summary>
        /// Gets an value that indicates whether this symbol has a modifier; this
        /// information is available, if the 'Access Modifier \ Bit Access' flag is set.
        /// </summary>
        public AccessModifier? AccessModifier
        {
            // Nullable so that "no modifier information" is distinct from any enum value.
            get;
            set;
        }

        /// <summary>
        /// Gets the datatype of the symbol; this information is available, if
        /// the 'Access Modifier \ Bit Access' flag is set.
        /// </summary>
        public string Type
        {
            get;
            set;
        }
        #endregion
    }
}
