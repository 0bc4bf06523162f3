/*
 * Requires a compare-editor source or target to expose, read-only, an entity name provider and its
 * editor mode.
 */
using Siemens.Welrator.Lang.Infrastructure.DOLInternal.EntityNames;

namespace Siemens.Welrator.Lang.BlockEditorFrame.UI.Logic.CompareEditorCaption
{
    public interface ICompareEditorSourceOrTargetThatProvidesEntityNameProvider
	{
		IEntityNameProvider EntityNameProvider
		{
			get;
		}

        Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic.EditorMode EditorMode
        {
            get;
        }
    }
}
