/*
 * Declares block lookups by qualified name, by the first structure path element, by name, by
 * number, and in the library. The lookup by number returns a list and sets an out identState,
 * which any implementation must assign before returning normally.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Utilities.Interfaces
{
    using System.Collections;
    using System.Collections.Generic;

    internal interface IBlockLookup
    {
        IBlockLookupResult FindBlockByFullyQualifiedName(string fullyQualifiedName, BlockClass blockClass);

        IBlockLookupResult FindBlockByFirstPathElement(PathElement[] structurePath);

        ICoreObject FindBlock(string blockName, BlockClass blockType, bool searchLib, bool withinTransaction,
                              bool online);

        /// <summary>
        /// Only this overload reports an ident state; the name-based overload returns one core
        /// object.
        /// </summary>
        IList<ICoreObject> FindBlock(bool online, BlockClass blockType, int number, bool searchLib,
                                     bool withinTransaction, out IdentStates identState);

        ICoreObject FindLibraryBlockByName(string blockName, bool withinTransaction, bool online);
    }
}
