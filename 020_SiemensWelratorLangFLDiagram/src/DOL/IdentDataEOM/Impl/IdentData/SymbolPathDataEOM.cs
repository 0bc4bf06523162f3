namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData
{
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

    /// <summary>
    /// This class is the base class for every type,
    /// that refers to a symbol path.
    /// </summary>
    internal class SymbolPathDataEOM : ISymbolPathDataEOM
    {
        /// <summary>
        /// Internal storage for the symbol path.
        /// </summary>
        private IList<ISymbolPathData> m_SymbolPath;

        /// <summary>
        /// Internal storage for the IdnetDataEOM factory.
        /// </summary>
        private IFactoryForIdentDataEOM m_IdentDataFactory;

        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolPathDataEOM"/> class.
        /// </summary>
        /// <param name="identDataFactory">
        /// The factory that creates this object.
        /// </param>
        public SymbolPathDataEOM(IFactoryForIdentDataEOM identDataFactory)
        {
            // Passed on to every SymbolPathData created by AppendSymbolPathElement.
            this.m_IdentDataFactory = identDataFactory;
        }

        #region Properties

        #region Non-virtual properties
        /// <summary>
        /// Gets the symbol path; this represents the full name of the symbol that
        /// is reported by this class. A path element consists of the name and the
        /// kind of dereference.
        /// The first element of this symbol path gives the full name of the symbol;
        /// every further element represents an each struct member position.
        /// For example, the path element for accessing the symbol "#Struct_Out1.A.B.C"
        /// would contain 4 paths elements: #Struct_Out1 - A - B - C. If one of the symbol
        /// path element is dereference, the corresponding DereferenceKind flag is set.
        /// </summary>
        public IEnumerable<ISymbolPathData> SymbolPath
        {
            // Order matters: the first element is the root symbol and the following ones are
            // member steps. For example, "#S.A.B" gives three elements.
            get
            {
                if (this.m_SymbolPath == null)
                {
                    // Never null; an empty sequence means no path has been set.
                    return new ISymbolPathData[0];
                }

                return this.m_SymbolPath;
            }

            set
            {
                if (value == null)
                {
                    // Null resets the path, and the next append starts a new list.
                    this.m_SymbolPath = null;
                    return;
                }

                // Stores a copy, so appends here do not change the caller's sequence and the
                // caller's later edits do not show here.
                this.m_SymbolPath = value.ToList();
            }
        }
        #endregion
        #endregion

        #region Methods

        /// <summary>
        /// Appends the given symbol path element to the end of the current symbol path.
        /// </summary>
        /// <param name="name">
        /// Symbol path element
        /// </param>
        /// <param name="indexData">
        /// Index data for a symbol path element
        /// </param>
        /// <param name="dereferenceKind">
        /// Kind of dereference for symbol path element
        /// </param>
        public void AppendSymbolPathElement(string name, IEnumerable<IIdentDataEOM> indexData, DereferenceKindEOM dereferenceKind)
        {
            // Lazily created, so appending works even when SymbolPath was never set or was set to
            // null.
            if (this.m_SymbolPath == null)
            {
                this.m_SymbolPath = new List<ISymbolPathData>();
            }

            // The index data go through the IndexData setter, so a null becomes an empty sequence
            // and a non-null one is copied. The name is not checked and may be null.
            this.m_SymbolPath.Add(new SymbolPathData(this.m_IdentDataFactory) { Name = name, IndexData = indexData, DereferenceKind = dereferenceKind });
        }
        #endregion
    }
}
