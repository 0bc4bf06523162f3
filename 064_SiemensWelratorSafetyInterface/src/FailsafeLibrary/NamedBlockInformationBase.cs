/*
 * Adds a block number to the CPU-based identity: completeness needs a non-negative number, the
 * hash XORs it in, and equality needs matching numbers after the base check.
 */
namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
	internal class NamedBlockInformationBase : BlockInformationBase
	{
		public override bool HasAllRequiredData() => base.HasAllRequiredData() && BlockNumber >= 0;

		public int BlockNumber { get; set; }

		internal override int GetIdentificator() => base.GetIdentificator() ^ BlockNumber.GetHashCode();
 
		protected override bool ObjectEquals(LibElementInformationBase other)
		{
			if (base.ObjectEquals(other))
			{
				return this.GetToCompare<NamedBlockInformationBase>(other).BlockNumber.Equals(this.BlockNumber);
			}

			return false;
		}
	}
}
