using System;

namespace Siemens.Welrator.Hmi.Utah.TIA.Simotion
{
	/// <summary>The workbench's boolean values (COM VARIANT_BOOL) in the item data of its tree.</summary>
	public sealed class UtahConstants
	{
		public const int True = -1;

		public const int False = 0;

		private UtahConstants()
		{
		}
	}
}
