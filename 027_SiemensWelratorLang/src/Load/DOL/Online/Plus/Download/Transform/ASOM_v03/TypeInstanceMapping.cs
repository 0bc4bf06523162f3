using Siemens.Welrator.Lang.OOC;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v03
{
	/// <summary>
	/// TypeInstanceMapping of this ASOM version with a SWObject as parent.<para/>
	/// </summary>
	internal class TypeInstanceMapping : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02.TypeInstanceMapping
	{
		public TypeInstanceMapping()
		{
			// This ASOM version attaches the mapping under a SWObject parent.
			this.Parent = new SWObject();
		}
	}
	/// <summary>
	/// UDT of this ASOM version with a DataType as parent.<para/>
	/// </summary>
	internal class UDT : Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02.UDT
	{
		public UDT()
		{
			// This ASOM version places UDTs under a DataType parent.
			this.Parent = new DataType();
		}
	}
}
