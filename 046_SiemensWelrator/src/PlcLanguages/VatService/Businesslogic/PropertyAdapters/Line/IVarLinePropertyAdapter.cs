using System;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.Utils;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.PropertyAdapters.Line
{
	/// <summary>
	/// Property adapter for a single attribute of a line.
	/// </summary>
	internal interface IVarLinePropertyAdapter : IPropertyAdapter, IServiceProvider, IPropertyValidateValue
	{
		/// <summary>
		/// Attribute that the adapter is bound to.
		/// </summary>
		string AttributeId { get; }

		/// <summary>
		/// All changes of the property value inside of the VarTable are
		/// reported to its table to let the table finally fire the event.
		/// </summary>
		void FirePropertyChangedEvent();

        /// <summary>
        /// Marks the cached error info as stale.
        /// </summary>
        void ResetErrorInfoValid();
        /// <summary>
        /// Current error info of the property.
        /// </summary>
        IVatErrorInfo ErrorInfo { get; }
	}
}
