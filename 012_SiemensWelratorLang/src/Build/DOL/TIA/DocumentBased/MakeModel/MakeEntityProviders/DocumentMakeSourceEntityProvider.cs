/*
 * Creates the make source entity for one document on request. It rejects null arguments, resolves
 * the target's core object and opens a document service scoped to all PLC block units of that
 * target. It then reads the document's text through that service and wraps it in a
 * DocumentMakeEntity. Every entity this provider creates shares the provider's own hash calculator
 * and carries the provider's full type name as its owner.
 */
using Siemens.Welrator.Lang.Build.DOLInternal.MakeModel;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider;
using Siemens.Welrator.Lang.Build.DOLInternal.MakeEntityProvider.DocumentBased;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.SwTarget.Core.LegacyInternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLExternal.SwTarget;
using System;
using System.Collections.Generic;
using System.IO;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope;
using Siemens.Welrator.Lang.Build.DOLInternal.CompileScope;

namespace Siemens.Welrator.Lang.Build.DOL.TIA.DocumentBased.MakeModel.MakeEntityProviders
{
    // ---------------------------------------------------------------------------
    //
    // Summary:
    //      DocumentMakeSourceEntityProvider implements
    //      IDocumentBasedMakeSourceEntityProvider interface which is responsible for
    //      creating DocumentMakeEntity instances.
    //
    internal class DocumentMakeSourceEntityProvider : AbstractDlc, IDocumentBasedMakeSourceEntityProvider
    {
        /// <summary>
        /// One calculator instance per provider, handed to every entity it creates.
        /// </summary>
        private readonly IHashCalculator m_HashCalculator = new Sha1BasedHashCalculator();

        #region IMakeSourceEntityProvider  Members
        /// <summary>
        /// The full type name is passed to each entity as OriginalOwner.
        /// </summary>
        public string OwnerId => typeof(DocumentMakeSourceEntityProvider).FullName;

        public IEnumerable<IMakeSourceEntity> GetMakeEntities(ISwTarget swTarget, SplDocument document, ICompileScope compileScope)
        {
            if (swTarget == null)
            {
                throw new ArgumentNullException(nameof(swTarget));
            }

            if (document == null)
            {
                throw new ArgumentNullException(nameof(document));
            }

            if (compileScope == null)
            {
                throw new ArgumentNullException(nameof(compileScope));
            }

            var swTargetCoreObjectSupport = this.WorkingContext.DlcResolver.Get<ISwTargetCoreObjectSupport>();
            // The cast throws InvalidCastException when the target is not an ISplSwTarget.
            var coreObject = swTargetCoreObjectSupport.TryGetCoreTarget(((ISplSwTarget)swTarget).EntityId.GetData());

            var splDocumentServiceTiaFactory = this.WorkingContext.DlcResolver.Get<ISplDocumentServiceTiaFactory>();

            var splDocumentService = splDocumentServiceTiaFactory.Create(SplDocumentScope.AllUnitsInTarget(coreObject, Welrator.Lang.Documents.DOLInternal.DocumentService.SplDocumentType.PlcBlock));

            string documentContent = "";
            // When the content cannot be read, the entity is still created, and its content
            // fingerprint is computed over empty text.
            if (splDocumentService.TryReadContent(document.Id, out Stream contentStream))
            {
                // Disposing the StreamReader also disposes the content stream it wraps.
                using (StreamReader reader = new StreamReader(contentStream))
                {
                   documentContent = reader.ReadToEnd();
                }
            }

            var makeSourceEntity = new DocumentMakeEntity(this.OwnerId, document, documentContent, compileScope, this.m_HashCalculator);
            // The result always holds exactly one entity.
            return new[] { makeSourceEntity };
        }
        #endregion
    }
}
