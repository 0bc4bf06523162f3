namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData
{
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

    /// <summary>
    /// This class is the 'External Object Model' representation of
    /// the 'ReferenceDataEOM' type.
    /// </summary>
    internal class ReferenceDataEOM : IReferenceDataEOM
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReferenceDataEOM"/> class.
        /// </summary>
        public ReferenceDataEOM()
        {
        }

        #region Properties

        /// <summary>
        /// Gets the referenced symbol.
        /// </summary>
        public IIdentDataEOM ReferencedIdent
        {
            // May refer to any ident kind, including another reference; nothing prevents a cycle.
            get;
            set;
        }
        #endregion
    }
}
