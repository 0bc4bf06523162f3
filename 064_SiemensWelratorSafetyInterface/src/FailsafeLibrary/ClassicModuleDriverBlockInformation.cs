/*
 * Describes a classic module driver block identified by CPU, block number and PROFIsafe mode; it
 * counts as complete only with a positive longest data length, which plays no part in equality.
 */
using System;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
	internal class ClassicModuleDriverBlockInformation : NamedBlockInformationBase
	{
		public ProfisafeMode ProfisafeMode { get; set; }

		public int LongestDataLength { get; set; }

		public override bool HasAllRequiredData() => base.HasAllRequiredData() && LongestDataLength > 0;

		internal override int GetIdentificator() => base.GetIdentificator() ^ this.ProfisafeMode.GetHashCode();

		protected override bool ObjectEquals(LibElementInformationBase other) =>
			base.ObjectEquals(other) && this.GetToCompare<ClassicModuleDriverBlockInformation>(other).ProfisafeMode.Equals(this.ProfisafeMode);
	}
}
