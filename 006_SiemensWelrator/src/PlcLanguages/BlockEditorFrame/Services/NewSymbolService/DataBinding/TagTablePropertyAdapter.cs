/*
 * Binds the symbol's tag table to a property grid entry through TagTableTypeConverter. Validation
 * accepts a table only when it belongs to the same unit as the code block being edited.
 */
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.DataBinding
{
	internal sealed class TagTablePropertyAdapter : PropertyAdapterBase<ICoreObject>
	{
		public const string NAME = "Tagtable";

		#region Construction

		public TagTablePropertyAdapter(NewSymbolObject newSymbolObject)
			: base(newSymbolObject, new TagTableTypeConverter(newSymbolObject))
		{}

		#endregion

		#region PropertyAdapterBase overrides

		protected override string Name
		{
			get { return NAME; }
		}

		protected override bool ReadOnly
		{
			// The table is locked while renaming or when the section is local.
			get { return NewSymbolObject.Service.Mode.IsRename() || NewSymbolObject.Section.IsLocal(); }
		}

		protected override ICoreObject Value
		{
			get { return NewSymbolObject.TagTable; }
			set 
			{
				// Unlike the section setter, this setter does not touch the address or any other
				// property; only the tag table entry is refreshed.
				NewSymbolObject.TagTable = value;

				NewSymbolObject.UpdateProperties(NAME);
			}
		}

		protected override void ValidateValue(ICoreObject value, IErrorInfo errorInfo)
		{
			ICoreExtensionFacade coreExtensionFacade = CoreExtensionFacade.Instance;
			ISplSwUnit tableUnit = coreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(value)?.Unit;
			ISplSwUnit blockUnit = coreExtensionFacade.GetUnitService<ISplSwUnitCodeElement>(NewSymbolObject.Service.CodeBlock.CoreObject)?.Unit;

			// If either unit cannot be resolved, errorInfo is left unchanged and neither a state
			// nor a message is written.
			if (tableUnit == null || blockUnit == null)
				return;

            if (tableUnit != blockUnit)
            {
                // The message names the chosen table, taken from GetName.
                errorInfo.ErrorDescription = string.Format(FeedbackResources.InvalidAccessibiltyOfTagTable, value.GetName());
                errorInfo.ErrorState = ErrorState.Error;
            }
            else
                errorInfo.ErrorState = ErrorState.Success;
        }
        #endregion
    }
}
