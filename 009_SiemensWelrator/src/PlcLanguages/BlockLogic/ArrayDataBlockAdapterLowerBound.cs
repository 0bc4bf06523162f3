/*
 * Reports the lower bound of an array data block as an int property. The value is always 0, and
 * any value set is discarded.
 */
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal sealed class ArrayDataBlockAdapterLowerBound :
		ArrayDataBlockAdapterBase
	{
		/// <summary>
		/// Matches the fixed 0 that the base regex expects and that the upper-bound adapter writes
		/// as "Array [0 .. ".
		/// </summary>
		private const int s_LowerBound = 0;

		public ArrayDataBlockAdapterLowerBound(ICoreObject propertyOwner)
			: base(propertyOwner, "PlcLanguages.BlockLogic.PlusDataBlock.ArrayDataBlockLowerBound", typeof(int))
		{
		}

		public override object PropertyValue
		{
			get
			{
				return GetLowerBound();
			}
			// ReSharper disable once ValueParameterNotUsed
			set { }
		}

		private static int GetLowerBound()
		{
			// The lower bound of an array data block is always 0.
			return s_LowerBound;
		}
	}
}
