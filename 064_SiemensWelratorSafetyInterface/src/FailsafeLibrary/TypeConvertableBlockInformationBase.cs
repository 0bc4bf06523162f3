/*
 * Adds a source and destination type class to block information. Their enum names are hashed into
 * the identificator, while equality stays with the CPU-based base.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
	internal abstract class TypeConvertableBlockInformationBase : BlockInformationBase
	{
		public TypeClass SourceType { get; set; }
		private string SourceTypeString => System.Enum.GetName(typeof(TypeClass), this.SourceType);

		public TypeClass DestinationType { get; set; }
		private string DestinationTypeString => System.Enum.GetName(typeof(TypeClass), this.DestinationType);

		/// <summary>
		/// GetHashCode of an int returns the int itself, so the result is the CPU hash plus both
		/// name hashes.
		/// </summary>
		internal override int GetIdentificator() 
			=> (base.GetIdentificator() + this.SourceTypeString.GetHashCode() + this.DestinationTypeString.GetHashCode()).GetHashCode();
	}
}
