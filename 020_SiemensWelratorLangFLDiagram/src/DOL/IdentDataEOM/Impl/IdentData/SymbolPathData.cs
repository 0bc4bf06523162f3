namespace Siemens.Welrator.Lang.FLDiagram.DOL.IdentDataEOM.Impl.IdentData
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;
    using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;

    /// <summary>
    /// This class describes a symbol path element.
    /// </summary>
    internal class SymbolPathData : ISymbolPathData
    {
        /// <summary>
        /// Internal storage for the datatype factory.
        /// </summary>
        private IFactoryForIdentDataEOM m_IdentDataFactory;

        /// <summary>
        /// Internal storage for the index data.
        /// </summary>
        private IList<IIdentDataEOM> m_IndexData;

        /// <summary>
        /// Initializes a new instance of the <see cref="SymbolPathData"/> class.
        /// </summary>
        /// <param name="identDataFactory">
        /// The datatype factory.
        /// </param>
        public SymbolPathData(IFactoryForIdentDataEOM identDataFactory)
        {
            // The factory is stored but not used by the code in this class.
            this.m_IdentDataFactory = identDataFactory;
        }

        #region Properties

        /// <summary>
        /// Gets the name of the symbol path element.
        /// </summary>
        public string Name
        {
            get; set;
        }

        /// <summary>
        /// Gets the index data of this symbol path element. If this list is empty, 
        /// the symbol has no array access.
        /// </summary>
        public IEnumerable<IIdentDataEOM> IndexData
        {
            // Reads never return null; an empty result means no array access.
            get
            {
                if (this.m_IndexData == null)
                {
                    // A new empty array on each read, so a caller cannot mutate shared state
                    // through it.
                    return new IIdentDataEOM[0];
                }

                return this.m_IndexData;
            }

            set
            {
                // Setting null clears the indices, and the next AppendIndex starts a fresh list.
                if (value == null)
                {
                    this.m_IndexData = null;
                    return;
                }

                // Copies the sequence, so AppendIndex never writes into the caller's collection.
                this.m_IndexData = value.ToList();
            }
        }

        /// <summary>
        /// Gets a value indicating whether the symbol path element is dereference.
        /// If this value is 'DereferenceKindEOM.None', the symbol path element is not dereference.
        /// </summary>
        public DereferenceKindEOM DereferenceKind
        {
            get;
            set;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Appends the specified index item to the end of the symbol path indices.
        /// </summary>
        /// <param name="index">
        /// The new index item that should be appended.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// The specified index item is null.
        /// </exception>
        public void AppendIndex(IIdentDataEOM index)
        {
            // Null indices are rejected here, but the IndexData setter still accepts a sequence
            // that contains nulls.
            if (index == null)
            {
                throw new ArgumentNullException("index");
            }

            // Created on demand so an element without indices holds no list.
            if (this.m_IndexData == null)
            {
                this.m_IndexData = new List<IIdentDataEOM>();
            }

            this.m_IndexData.Add(index);
        }

        #endregion
    }
}
