/*
 * Gives an element of an array of structs its own copy of the struct members held by the array's
 * inner container, cloned for that element as owner.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;

namespace Siemens.Welrator.Lang.IPI.BL._Implementation.IpiMemberAccess
{
	internal sealed class ArrayOfStructMemberContainer : DelegatingMemberContainerBase
	{

		#region ctor

		public ArrayOfStructMemberContainer(IpiMember owner, IpiMember structureProvider)
		: base(owner, structureProvider, ((ArrayIpiMemberContainer)structureProvider.Children).StructuralChildren.Clone(owner))
		{
			// This check runs only after the base constructor call has already cloned the
			// provider's struct members.
			if (!structureProvider.TypeData.IsArray || !structureProvider.TypeData.IsAnyStruct)
			{
				throw new InvalidOperationException("ArrayOfStructMemberContainer: structure provider no AOS");
			}
		}
		#endregion
	}
}
