/*
 * Declares lookups of blocks below a parent core object: by RID, by block class and name, by block
 * class and number, or all blocks of one class and programming language.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// The block lookup legacy of the PLC languages (implemented by BlockFactory).
    /// </summary>
    public interface IBlockLookupLegacy
    {
        /// <summary>
        /// Returns an array, as the lookup by number does, while the lookup by name returns a
        /// single object.
        /// </summary>
        ICoreObject[] FindBlockByRID(ICoreObject parent, uint rid);

        ICoreObject FindBlockByName(ICoreObject parent, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass type, string name);

        ICoreObject[] FindBlockByAddress(ICoreObject parent, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass type, int number);

        System.Collections.IList GetBlocksByTypeAndLanguage(ICoreObject parent, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass type, Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage language);
    }
}
