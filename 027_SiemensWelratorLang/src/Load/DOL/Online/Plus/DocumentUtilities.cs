/*
 * Keeps one lazily created instance that converts a document's path between a segment array and a
 * slash-joined string, and looks up document services through a target's working context. GetPath
 * joins segments with '/' and ExpandPath splits on '/'. Splitting a path that GetPath produced
 * gives back the same segments unless a segment itself contains '/'.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope;
using System;
using System.Linq;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus
{
    class DocumentUtilities : IDocumentUtilities
    {
        /// <summary>
        /// The instance is created on first access through the Lazy field; the private constructor
        /// leaves this property as the only way to get one.
        /// </summary>
        public static IDocumentUtilities Instance => s_LazyInstance.Value;

        private DocumentUtilities() { }

        #region IDocumentUtilities Members

        public string GetUnitName(SplDocument splDocument)
        {
            // A null, missing or empty segment list yields null, not an empty name; otherwise the
            // first segment is the unit name, e.g. ["Unit1","Blocks","Main"] gives "Unit1".
            if (splDocument == null || splDocument.Path == null || !splDocument.Path.Any())
            {
                return null;
            }
            return splDocument.Path[0];
        }

        public string GetPath(SplDocument splDocument)
        {
            if (splDocument == null || splDocument.Path == null || !splDocument.Path.Any())
            {
                return null;
            }

            // Example: segments ["Unit1","Blocks"] become "Unit1/Blocks".
            return string.Join(s_Separator.ToString(), splDocument.Path);
        }

        public string[] ExpandPath(VelvoTroDocument document)
        {
            if (document == null || string.IsNullOrEmpty(document.Path))
            {
                return null;
            }
            // Example: "Unit1/Blocks" becomes ["Unit1","Blocks"]; a null or empty path returns
            // null, not an empty array.
            return document.Path.Split(s_Separator);
        }

        public ISplDocumentService GetDocumentService(ICoreObject target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            // The target must implement IWorkingContextProvider, otherwise this cast throws
            // InvalidCastException.
            var resolver = ((IWorkingContextProvider)target).WorkingContext.DlcResolver;
            var factory = resolver.Get<ISplDocumentServiceTiaFactory>();
            // The created service covers all units in the target, limited to current documents.
            ISplDocumentScope scope = SplDocumentScope.AllUnitsInTarget(target, SplDocumentType.Current);
            return factory.Create(scope);
        }

        public ISplDocumentHandleService GetDocumentHandleService(ICoreObject target)
        {
            if (target == null)
            {
                throw new ArgumentNullException(nameof(target));
            }

            var resolver = ((IWorkingContextProvider)target).WorkingContext.DlcResolver;
            return resolver.Get<ISplDocumentHandleService>();
        }

        #endregion

        #region Private Interface

        private static readonly Lazy<IDocumentUtilities> s_LazyInstance = new Lazy<IDocumentUtilities>(() => new DocumentUtilities());
        private static readonly char s_Separator = '/';

        #endregion
    }
}
