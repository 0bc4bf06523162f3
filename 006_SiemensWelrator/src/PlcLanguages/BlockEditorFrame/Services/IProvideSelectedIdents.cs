/*
 * Public provider that returns the selected idents as an IList of IIdent.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services
{
    public interface IProvideSelectedIdents
    {
        IList<IIdent> GetSelectedIdents();
    }

}
