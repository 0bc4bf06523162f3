/*
 * Declares an internal lookup with two calls that return ICoreObject results. One takes a
 * BlockClass and a name and returns a single object; the other takes a name alone and returns an
 * array.
 */
using System.Windows.Forms;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel.Symbolics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Symbols.DOLInternal.SemanticModel;
using Siemens.Automation.UserProjectManagement.BL;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.SwTarget.DOLInternal;
using Siemens.Welrator.Lang.BlockEditorFrame;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.AutoCompletion
{
    internal interface IBlockFinder
    {
        ICoreObject FindBlockByName(BlockClass type, string name);
        /// <summary>
        /// The array result allows several objects for one name, unlike the single result of
        /// FindBlockByName.
        /// </summary>
        ICoreObject[] FindLibraryTypeInPlcProgramm(string name);
    }
}
