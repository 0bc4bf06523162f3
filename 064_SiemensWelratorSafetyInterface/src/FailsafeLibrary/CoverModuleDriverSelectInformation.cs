/*
 * Immutable key made of direction, PROFIsafe mode and a 123-byte flag; two keys are equal when all
 * three match, and the hash is built from the same three values.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
	internal class CoverModuleDriverSelectInformation
	{
		private Direction Direction { get; }

		private ProfisafeMode ProfisafeMode { get; }

		private bool Use123Byte { get; }

		public CoverModuleDriverSelectInformation(Direction direction, ProfisafeMode profisafeMode, bool use123Byte)
		{
			this.Direction = direction;
			this.ProfisafeMode = profisafeMode;
			this.Use123Byte = use123Byte;
		}

        /// <summary>
        /// Null or any other type is unequal; otherwise the private typed overload compares all
        /// three fields.
        /// </summary>
        public override bool Equals(object obj)
        {
            CoverModuleDriverSelectInformation otherInformation = obj as CoverModuleDriverSelectInformation;

            if (otherInformation == null)
            {
                return false;
            }

            return this.Equals(otherInformation);
        }

        /// <summary>
        /// Because both the hash and equality use exactly these three fields, equal keys always
        /// hash alike.
        /// </summary>
        public override int GetHashCode() 
			=> this.Direction.GetHashCode() ^ this.ProfisafeMode.GetHashCode() ^ this.Use123Byte.GetHashCode();

		private bool Equals(CoverModuleDriverSelectInformation other)
			=> Direction == other.Direction && ProfisafeMode == other.ProfisafeMode && Use123Byte == other.Use123Byte;
	}
}
