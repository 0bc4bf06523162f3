/*
 * Binds the symbol's section to a property grid entry through SectionTypeConverter. Changing the
 * section moves the address reservation, picks the tag table again, and refreshes the section,
 * data type, address and tag table entries. Validation rejects the global memory, timer and
 * counter sections when the tag table belongs to a non-default unit.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.NewSymbolService.DataBinding
{
	internal sealed class SectionPropertyAdapter : PropertyAdapterBase<Section>
	{
		public const string NAME = "Section";

		#region Construction

		public SectionPropertyAdapter(NewSymbolObject newSymbolObject)
			: base(newSymbolObject, new SectionTypeConverter(newSymbolObject))
		{}

		#endregion

		#region PropertyAdapterBase overrides

		protected override string Name
		{
			get { return NAME; }
		}

		protected override bool ReadOnly
		{
			get 
			{
				bool readOnly = false;
				Mode mode = NewSymbolObject.Service.Mode;
				Section section = NewSymbolObject.Section;
				
                // Define mode overrides the other rules. A local section stays editable in define
                // mode, but the same section is read-only in any other mode.
                if (mode.IsDefine())
                    return false;
				if (section.IsLocal())
					readOnly = true;
				if (mode.IsRename())
					readOnly = true;

				return readOnly;
			}
		}

		protected override Section Value
		{
			get { return NewSymbolObject.Section; }
			set 
			{
                NewSymbolObject.UnreserveAddress();
                NewSymbolObject.Section = value;
                NewSymbolObject.InitializeAddress();
                NewSymbolObject.InitializeTagTable();

				// The data type and tag table entries are refreshed too, because the allowed types
				// and the tag table's read-only state depend on the section.
				NewSymbolObject.UpdateProperties(SectionPropertyAdapter.NAME, DataTypePropertyAdapter.NAME, "Address", TagTablePropertyAdapter.NAME); 
			}
		}

		protected override void ValidateValue(Section section, IErrorInfo errorInfo)
		{
			if (!ReadOnly)
			{
				bool result = true;
				// Only these three global sections are checked; global input, global output and
				// all local sections pass.
				if (section == Section.GlobalMemory || section == Section.GlobalTimer || section == Section.GlobalCounter)
				{
                    Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnit unit = CoreExtensionFacade.Instance.GetUnitService<Welrator.Lang.ProgUnit.DOLInternal.ISplSwUnitCodeElement>(NewSymbolObject.TagTable)?.Unit;
                    if (unit != null && !unit.IsDefaultUnit)
						{
						result = false;
                        errorInfo.ErrorDescription = Resources.FeedbackResources.InvalidSection;
						}
					}
				if (!result)
				{
					errorInfo.ErrorState = ErrorState.Error;
					NewSymbolObject.IsValidSection = false;
					return;
				}
			}

			errorInfo.ErrorState = ErrorState.Success;
			NewSymbolObject.IsValidSection = true;
		}

		#endregion
	}
}
