using Siemens.Welrator.Safety.Interface.FOM;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Printing
{
	// Summary:
	//     Die Laufzeitgruppen-Auswertung.
	//
	// Parameters:
	//   <T>:
	//     Eingabetyp.
	internal class RuntimegroupComparer<T> : IComparer<T> where T : IFRuntimegroup
	{
		// Summary:
		//     vergleichen sie die Größe der beiden Runtimegroups-ID.
		//
		// Parameters:
		//   x:
		//     Laufzeitgruppe x.
		//
		//   y:
		//     Laufzeitgruppe y.
		//
		// Returns:
		//     Wenn x die ID größer als y ist, wird eine Ganzzahl größer als 0 zurückgegeben; sobald   //     x die ID gleich y ist, wird 0 zurückgegeben; sobald x die ID kleiner als y ist, wird   //     eine Ganzzahl kleiner 0 zurückgegeben.
		int IComparer<T>.Compare(T x, T y)
		{
			IFRuntimegroup ifRuntimegroup = x;
			IFRuntimegroup ifRuntimegroup2 = y;
			// If either side is null the two compare as equal, so null entries do not move during
			// sorting.
			if (ifRuntimegroup != null && ifRuntimegroup2 != null)
			{
				return ifRuntimegroup.RuntimegroupID.CompareTo(ifRuntimegroup2.RuntimegroupID);
			}
			return 0;
		}
	}
}
