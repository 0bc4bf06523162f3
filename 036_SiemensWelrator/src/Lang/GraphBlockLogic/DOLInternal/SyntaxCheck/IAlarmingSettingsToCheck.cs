/*
 * Gives the alarm checks their inputs: the parent block; a category and two subcategories each for
 * supervision, interlock and warning; the category enablers in use, as idents; and a settable flag
 * that requests the symbol info path.
 */
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.GraphBlockLogic.DOLInternal.SyntaxCheck
{
    public interface IAlarmingSettingsToCheck
    {
        IGraphModelToCheck ParentBlock { get; }

        ushort SupervisionCategory { get; }
        ushort SupervisionSubcategory1 { get; }
        ushort SupervisionSubcategory2 { get; }

        ushort InterlockCategory { get; }
        ushort InterlockSubcategory1 { get; }
        ushort InterlockSubcategory2 { get; }

        ushort WarningCategory { get; }
        ushort WarningSubcategory1 { get; }
        ushort WarningSubcategory2 { get; }

        bool SymbolInfoPathRequested { get; set; }

        IEnumerable<IIdent> GetUsedCategoryEnablers();
    }
}
