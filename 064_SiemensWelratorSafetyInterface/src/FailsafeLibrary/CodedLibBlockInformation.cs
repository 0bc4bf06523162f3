/*
 * Describes a coded library block on one CPU with a source and destination type class, further
 * identified by a version GUID.
 */
using System;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
	internal class CodedLibBlockInformation : TypeConvertableBlockInformationBase, IVersionedLibraryInfoObject, ILibraryInformationObject
	{
		public Guid VersionGuid { get; }

		public CodedLibBlockInformation(Guid versionGuid, TypeClass sourceType,
			TypeClass destinationType, IFCpu fCpu)
		{
			DestinationType = destinationType;
			SourceType = sourceType;
			FCpu = fCpu;
			VersionGuid = versionGuid;
		}
		
		/// <summary>
		/// The GUID text is joined with a fixed compiler name, hashed, then XORed into the CPU and
		/// type-name hash.
		/// </summary>
		internal override int GetIdentificator() => base.GetIdentificator() ^ (VersionGuid.ToString() + "Siemens.Welrator.FPlus.FEngine").GetHashCode();

		protected override bool ObjectEquals(LibElementInformationBase other)
		{
			// The base compares only runtime type and CPU, so SourceType and DestinationType
			// affect the hash but not equality.
			if (base.ObjectEquals(other))
			{
				return this.GetToCompare<CodedLibBlockInformation>(other).VersionGuid.Equals(VersionGuid);
			}

			return false;
		}
		
	}
}
