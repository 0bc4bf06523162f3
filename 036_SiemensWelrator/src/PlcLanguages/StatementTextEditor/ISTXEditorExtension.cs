/*
 * Declares one editor extension member that returns the active operands as a list of IIdent.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Collections.Generic;

namespace Siemens.Welrator.PlcLanguages.StatementTextEditor {
    public interface ISTXEditorExtension {
        IList<IIdent> GetActiveOperands();
    }
}
