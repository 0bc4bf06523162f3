/*
 * Represents one document as a make source entity. Its identity is the document's path segments
 * and name joined with backslashes. Its content fingerprint comes from hashing that identity and
 * the document text separately and aggregating the two results. Whether it is in compile scope is
 * asked of the compile scope once, on first read, and then kept. Dependencies always start as an
 * empty collection.
 */
using Siemens.Welrator.Lang.Build.DOLInternal.CompileScope;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeModel;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using System;


namespace Siemens.Welrator.Lang.Build.DOL.TIA.DocumentBased.MakeModel.MakeEntityProviders
{
    // ---------------------------------------------------------------------------
    //
    // Summary:
    //      DocumentMakeEntity implements IMakeSourceEntity interface, which
    //      represents a document as make source entity.
    //
    internal class DocumentMakeEntity : IMakeSourceEntity
    {
        #region Variables
        /// <summary>
        /// The text that is hashed into the CONTENT detail fingerprint; it is never null because
        /// the constructor rejects null.
        /// </summary>
        private readonly string m_DocumentContent;
        private readonly IHashCalculator m_HashCalculator;
        private readonly ICompileScope m_CompileScope;
        /// <summary>
        /// Null until IsInCompileScope is first read. After that the stored answer is returned, so
        /// later changes in the compile scope object are not seen.
        /// </summary>
        private bool? m_IsInCompileScope;
        #endregion


        #region Properties
        public MakeEntityId Id { get; }
        public MakeEntityDependencyCollection Dependencies { get; } = new MakeEntityDependencyCollection();
        /// <summary>
        /// Reads DetailFingerprints, which builds a fresh collection on every get, so each access
        /// hashes the id and the content again.
        /// </summary>
        public MakeFingerprint ContentFingerprint => this.DetailFingerprints.GetAggregatedFingerprint();
        public string OriginalOwner { get; }
        public DetailFingerprintsCollection DetailFingerprints
        {
            get
            {
                var result = new DetailFingerprintsCollection();
                // The INFO fingerprint depends only on the id string, so renaming or moving a
                // document changes it even when the text is unchanged.
                result.Add(DetailFingerprintNames.s_Info, new MakeFingerprint(this.m_HashCalculator.Calculate(this.Id.Id)));
                result.Add(DetailFingerprintNames.s_Content, new MakeFingerprint(this.m_HashCalculator.Calculate(this.m_DocumentContent)));

                return result;
            }
        }
        public bool IsInCompileScope
        {
            get
            {
                if (!this.m_IsInCompileScope.HasValue)
                {
                    this.m_IsInCompileScope = this.m_CompileScope.IsInScope(this.Id.Id);
                }

                return this.m_IsInCompileScope.Value;
            }
        }
        #endregion


        // ---------------------------------------------------------------------------
        //
        // Summary:
        //      Initializes an instance of DocumentMakeEntity.
        //
        public DocumentMakeEntity(
            string ownerId,
            SplDocument document,
            string documentTextContent,
            ICompileScope compileScope,
            IHashCalculator hashCalculator)
        {
            this.OriginalOwner = ownerId ?? throw new ArgumentNullException(nameof(ownerId));

            // The document is only used to build the id and is not kept afterwards.
            if(document == null )
            {
                throw new ArgumentNullException(nameof(document));
            }

            this.m_DocumentContent = documentTextContent ?? throw new ArgumentNullException(nameof(documentTextContent));
            this.m_HashCalculator = hashCalculator ?? throw new ArgumentNullException(nameof(hashCalculator));
            this.m_CompileScope = compileScope ?? throw new ArgumentNullException(nameof(compileScope));

            // Example: Path ["A","B"] and Name "C" give "A\B\C". An empty Path gives "\C", because
            // joining no segments yields an empty string before the separator is appended.
            var documentName = String.Join("\\", document.Path) + "\\" + document.Name;

            this.Id = CreateId(documentName);
        }

        /// <summary>
        /// Kind Document is the kind that InvalidDocumentTask declares responsibility for and
        /// checks on every node.
        /// </summary>
        private static MakeEntityId CreateId(string documentId)
        {
            return new MakeEntityId()
            {
                Id = documentId,
                Kind = TiaMakeItemKinds.Document
            };
        }

        #region Auxiliary types
        /// <summary>
        /// Keys under which the two detail fingerprints are stored.
        /// </summary>
        internal class DetailFingerprintNames
        {
            internal const string s_Info = "INFO";
            internal const string s_Content = "CONTENT";
        }
        #endregion
    }
}
