using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI.UITypeAdapter;

namespace Siemens.Welrator.Hmi.Utah.TIA.Synchronizer.Import
{
	/// <summary>A symbol of a controller program, as an HMI object can be made from it.</summary>
	public interface IS7Symbol
	{
		/// <summary>Makes an HMI object of the type (e.g. a tag) from the symbol in the adapter's folder; its handle, or empty.</summary>
		HmiObjectHandle ConvertTo(UITypeAdapter adapter, Type hmiType, bool createNew);

		/// <summary>Whether the symbol can be made into an HMI object of one of the types (Type values) in the adapter's folder.</summary>
		bool CanConvertTo(UITypeAdapter adapter, System.Collections.IList hmiTypes);
	}
}
