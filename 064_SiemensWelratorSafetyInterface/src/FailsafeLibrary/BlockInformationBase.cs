/*
 * Base for library block descriptions tied to one F-CPU; derived classes extend the identificator
 * and equality by chaining these base calls.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
	internal abstract class BlockInformationBase : LibElementInformationBase, ILibraryInformationObject
	{
		public IFCpu FCpu { get; set; }

		public virtual bool HasAllRequiredData() => FCpu != null;

		protected override bool ObjectEquals(LibElementInformationBase other)
		{
			if (other == null)
			{
				throw new ArgumentNullException(nameof(other));
			}
			// Runtime types must match exactly, so two different subclasses with the same CPU
			// compare unequal.
			if (other.GetType() != this.GetType())
			{
				return false;
			}
			return FCpu.Equals(this.GetToCompare<BlockInformationBase>(other).FCpu);
		}
		internal override int GetIdentificator() => FCpu.GetHashCode();
	}
}
