/*
 * Describes a CPU communication block for one CPU and instruction. Identity combines the CPU hash
 * with the instruction's version id text, and equality also calls Equals on both instructions.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
	internal class CpuCommunicationBlockInformation : BlockInformationBase, IVersionedLibraryInfoObject, ILibraryInformationObject
	{
		public IInstruction Instruction { get; }

		public CpuCommunicationBlockInformation(IFCpu fcpu, IInstruction instruction)
		{
			Instruction = instruction;
			if (fcpu == null)
			{
				throw new ArgumentNullException(nameof(fcpu));
			}
			if (instruction == null)
			{
				throw new ArgumentNullException(nameof(instruction));
			}

			FCpu = fcpu;
			Instruction = instruction;
		}

		internal override int GetIdentificator() => base.GetIdentificator() ^ Instruction.VersionId.ToString().GetHashCode();

		/// <summary>
		/// The other side's instruction is passed as object, so the comparison goes through object
		/// Equals.
		/// </summary>
		protected override bool ObjectEquals(LibElementInformationBase obj) => base.ObjectEquals(obj) && Instruction.Equals((object) this.GetToCompare<CpuCommunicationBlockInformation>(obj).Instruction);

		public Guid VersionGuid
		{
			// Exposes the instruction's VersionId cast to Guid; the same id's text feeds the
			// identificator.
			get => (Guid) Instruction.VersionId;
		}
	}
}
