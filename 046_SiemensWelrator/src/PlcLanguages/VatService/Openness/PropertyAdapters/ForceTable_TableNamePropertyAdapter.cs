using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.VatService.Openness.Interfaces;
using Siemens.Automation.Openness.State;

namespace Siemens.Welrator.PlcLanguages.VatService.Openness.PropertyAdapters
{ //StandardTabNoDebugging
	/// <summary>
	/// Property adapter for the fixed name of the force table in VATService.Openness.
	/// </summary>
	/// <remarks>
	/// Renaming the force table is not allowed, so the property accessors here
	/// a) simply use the default value always, and more importantly
	/// b) never change the value in the storage object.
	/// </remarks>
	sealed internal class ForceTable_TableNamePropertyAdapter : OpnsPropertyAdapterBase
	{
		/// <summary>
		/// The constant default instance name
		/// </summary>
		private const string c_DefaultValue = "Force table";

		/// <summary>CTOR</summary>
		/// <param name="coreObject">core object</param>
		/// <param name="namePropertyAdapter">wrapped name property adapter</param>
		/// <param name="engineeringState">engineering state</param>
		public ForceTable_TableNamePropertyAdapter(ICoreObject coreObject, IPropertyAdapter namePropertyAdapter, IEngineeringStateOpns engineeringState)
			: base(coreObject, namePropertyAdapter, engineeringState)
		{
			// Unlike the entry adapters this one also rejects a missing engineering state, because
			// ReadOnly reads it on every access.
			if (coreObject == null)
				throw new ArgumentNullException("coreObject");
			if (namePropertyAdapter == null)
				throw new ArgumentNullException("namePropertyAdapter");
			if (engineeringState == null)
				throw new ArgumentNullException("engineeringState");
			m_PropFullName = "Siemens.Welrator.PlcLanguages.VatService.Openness.ForceTableName";
			m_Name = "TableName";
		}

		/// <see cref="P:Siemens.Automation.Basics.DataBinding.AbstractPropertyAdapter.ReadOnly" />
		public override bool ReadOnly
		{
			get
			{
				// Import and export must be able to write the name, so they override the wrapped
				// adapter's read-only flag; writing still accepts only the fixed name.
				bool isReadOnly = m_BlPropertyAdapter.ReadOnly;
				if (m_EngineeringState.GetEngineeringState(base.WorkingContext).ImportMode
					|| m_EngineeringState.GetEngineeringState(base.WorkingContext).ExportMode)
				{
					isReadOnly = false;
				}
				return isReadOnly;
			}
		}

		/// <see cref="P:Siemens.Automation.Basics.DataBinding.AbstractPropertyAdapter.PropertyValue" />
		public override object PropertyValue
		{
			// The stored name is never read or written; the fixed name is always reported.
			get { return c_DefaultValue; }
			set
			{
				string val = (string)value;
				// Case is ignored, so "force TABLE" is accepted and silently has no effect; any
				// other name raises a user error that quotes the fixed name.
				if (!c_DefaultValue.Equals(val, StringComparison.InvariantCultureIgnoreCase))
				{
					throw new UserException("FeedbackOpenness",
											"Opns_Fbk_ForceTableNameIsInvalid",
											new MultilingualText[] { (MultilingualText)c_DefaultValue });
				}
			}
		}

		/// <see cref="P:Siemens.Automation.Basics.DataBinding.AbstractPropertyAdapter.IsDefaultValue" />
		public override bool IsDefaultValue
		{
			// Always true, because PropertyValue always returns the fixed name.
			get { return c_DefaultValue.Equals((string)this.PropertyValue, StringComparison.InvariantCultureIgnoreCase); }
		}
	}
}
