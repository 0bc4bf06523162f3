/*
 * Describes a plus module driver block by CPU, block number, direction, PROFIsafe mode and the
 * Xp123 flag. A positive longest data length is needed for completeness but not for identity.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
	internal class PlusModuleDriverBlockInformation : NamedBlockInformationBase
    {
        public Direction Direction { get; set; }

        public ProfisafeMode ProfisafeMode { get; set; }

        public int LongestDataLength { get; set; }

        public bool UseXp123 { get; set; }

        /// <summary>
        /// Builds a new selection key from the current values, so later property changes do not
        /// alter keys made earlier.
        /// </summary>
        public CoverModuleDriverSelectInformation GetModuleDriverSelectInformation() => new CoverModuleDriverSelectInformation(this.Direction, this.ProfisafeMode, this.UseXp123);

		public override bool HasAllRequiredData() => base.HasAllRequiredData() && LongestDataLength > 0;

		/// <summary>
		/// All three extra fields are XORed into the named-block hash and also compared in
		/// equality, keeping the two in step.
		/// </summary>
		internal override int GetIdentificator() => base.GetIdentificator() ^ this.ProfisafeMode.GetHashCode() ^ this.Direction.GetHashCode() ^ this.UseXp123.GetHashCode();

		protected override bool ObjectEquals(LibElementInformationBase other) =>
			base.ObjectEquals(other) &&
			this.GetToCompare<PlusModuleDriverBlockInformation>(other).Direction.Equals(this.Direction) &&
			this.GetToCompare<PlusModuleDriverBlockInformation>(other).ProfisafeMode == this.ProfisafeMode &&
			this.GetToCompare<PlusModuleDriverBlockInformation>(other).UseXp123 == this.UseXp123;
	}
}
