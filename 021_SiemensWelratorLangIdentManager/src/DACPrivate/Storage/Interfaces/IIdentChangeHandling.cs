/*
 * Declares buffering of ident creations, deletions and changes and of a context object namespace
 * change, with a way to withdraw a buffered change and a test for pending deletion.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DACPrivate.Storage.Interfaces {
    internal interface IIdentChangeHandling {

        void BufferIdentForCreation( IIdent ident );
        void BufferIdentForDeletion( IIdent ident );
        void BufferIdentForChange( IIdent ident );
        void UnbufferIdentForChange( IIdent ident );
        bool IsIdentBufferedForDeletion( IIdent ident );
        void BufferNamespaceOfContextObjectChange();
    }
}
