using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
	/// <summary>
	/// Provides access to the collection of messageclasses (as ViewData).
	/// </summary>
	public class MessageIndicatorCheckListViewData : GridCheckListViewData
	{
		public CheckHashtable acknowledgedTable;

		/// <summary>
		/// HmiObjectCollection, which is a private variable here and which should be converted to ListSource by this class.
		/// </summary>
		/// <param name="collection">HmiObjectCollection</param>
		/// <param name="columns">GridColumns</param>
		public MessageIndicatorCheckListViewData (IHmiObjectCollection collection, HmiObjectColumn [] columns) : base (collection, columns)
		{}

		/// <summary>
		/// Get cell description for a given (by colIdent and rowIdent) cell.
		/// </summary>
		/// <param name="colIdent">Identifies the column.</param>
		/// <param name="rowIdent">Identifies the row.</param>
		/// <returns>Description of cell containing new values for displaying.</returns>
		protected override CellDescription GetCellDescription 			
			(string colIdent, object rowIdent)
		{
			// object-IHmiObject-conversion
			IHmiObject hmiObject = this.ConvertToIHmiObject(rowIdent);

			// Columns for acknowledge
			if ( colIdent == "AcknowledgeOnDepart")  {

				// Gets cell description object, so it is easy to change immutabilities.
				CellDescription desc =
					new CellDescription(
						new GridCheckListObjectAttribute(hmiObject, string.Empty) 
							{ table = acknowledgedTable }
					);
				// The acknowledge cell becomes read-only when the class's AcknowledgeOnArrive is
				// false.
				desc.CellRestriction = GetCellRestrictions(hmiObject);

				return desc;
			}
			else
				return base.GetCellDescription(colIdent, rowIdent);
		}

		/// <summary>
		/// Gets CellRestrictions for acknowledged-checkbox.
		/// </summary>
		/// <param name="hmiObject">1 row in messageclass-table, so one messageclass is described with a range of infos.</param>
		/// <returns> Set of restrictions, depending on value of param messageClass.AcknowledgeOnArrive (if its false = acknowledging is disabled this checkbox has to be  immutably).</returns>
		private CellDescription.CellRestrictions GetCellRestrictions (IHmiObject hmiObject)
		{
			CellDescription.CellRestrictions restrictions =
				CellDescription.CellRestrictions.None; // default: values are mutable

			System.ComponentModel.PropertyDescriptor propertyDescriptor = null;
			try
			{
				 // A lookup failure is logged and leaves the cell editable.
				 propertyDescriptor = TypeDescriptor.GetProperties(hmiObject)["AcknowledgeOnArrive"];
			}
			catch (System.SystemException e)
			{
				SystemDiagnosis.ErrorService.AddMessageToLogFile(this, e);
			}
			if (propertyDescriptor != null)
			{
				object valOfaoa = propertyDescriptor.GetValue(hmiObject);

				// If acknowledging on arrival is disabled, the checkbox is immutable.
				if (valOfaoa is bool && (bool)valOfaoa == false)
					restrictions = CellDescription.CellRestrictions.ValueImmutable;
			}

			return restrictions;
		}
	}
}
