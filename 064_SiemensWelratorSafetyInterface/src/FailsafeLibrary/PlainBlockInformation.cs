/*
 * Describes a plain block on one CPU with an instruction and a source and destination type pair;
 * the parameterless constructor leaves every property to be set afterwards.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
	internal class PlainBlockInformation : TypeConvertableBlockInformationBase, IVersionedLibraryInfoObject, ILibraryInformationObject
	{
		public IInstruction Instruction { get; set; }

		public PlainBlockInformation()
		{
		}

		public PlainBlockInformation(IInstruction instruction, TypeClass sourceType,
			TypeClass destinationType, IFCpu fCpu)
		{
			DestinationType = destinationType;
			SourceType = sourceType;
			FCpu = fCpu;
			Instruction = instruction;
		}
		/// <summary>
		/// Name and version text are joined before hashing, so Instruction must be set before the
		/// object is hashed or compared.
		/// </summary>
		internal override int GetIdentificator() => base.GetIdentificator() ^ (this.Instruction.Name + this.Instruction.VersionId.ToString()).GetHashCode();

		protected override bool ObjectEquals(LibElementInformationBase other)
		{
			// Equality needs the base check (runtime type and CPU) plus equal instruction names
			// and version ids; the type pair feeds only the hash.
			if (base.ObjectEquals(other) &&
                this.GetToCompare<PlainBlockInformation>(other).Instruction.Name.Equals(this.Instruction.Name))
			{
				return this.GetToCompare<PlainBlockInformation>(other).Instruction.VersionId.Equals(this.Instruction.VersionId);
			}

			return false;
		}
		/// <summary>
		/// The instruction's VersionId is cast to Guid.
		/// </summary>
		public Guid VersionGuid
		{
			get => (Guid) Instruction.VersionId;
		}
	}
}
