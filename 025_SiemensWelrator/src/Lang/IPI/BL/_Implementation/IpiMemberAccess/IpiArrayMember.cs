/*
 * One element of an array, built from the parent array member and an index tuple. The constructor
 * copies the parent's local id and HMI flags, then derives the element's size and its bit offset
 * inside the array. The overrides append the indices to the id and names, and asking for
 * IStructureItem returns an array-specific structure item.
 */
using System.Diagnostics;
using System.Linq;
using System.Text;
using Siemens.Automation.DomainServices.StructureProvider;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureData;
using Siemens.Welrator.Lang.BlockInterface.MemberStructureProvider;
using Siemens.Welrator.Lang.Common.BlockInterface.MemberStructureData;
using Siemens.Welrator.PlcLanguages.BlockInterface.Ipi;
using Siemens.Welrator.PlcLanguages.BlockInterface.StructureProvider;
using IStructureItemIndexed = Siemens.Automation.DomainServices.StructureProvider.TypeSystem.IStructureItemIndexed;

namespace Siemens.Welrator.Lang.IPI.BL._Implementation.IpiMemberAccess
{
	[DebuggerDisplay("IpiArrayMember name={this.ToString()} " +
		"type={this.TypeData.DisplayName}  " +
		"children={Children.ChildrenCount}")]
	internal class IpiArrayMember : IpiMember
	{
		#region Constructors

		public IpiArrayMember(IpiMember parent, string name, IpiTypeData td, int[] indices)
				: base(parent, name, td, true)
		{

			#region initialize members


			// Null indices throw; the indices are not checked against the parent's bounds here.
			Indices = indices ?? throw new System.ArgumentNullException("indices");
			LocalIdRaw = parent.LocalIdRaw;
			IsHmiReadonly = parent.IsHmiReadonly;
			IsHmiVisible = parent.IsHmiVisible;

			// A multi-instance parent's complete size is split evenly, e.g. 960 bits over 4
			// elements gives 240 for both sizes; otherwise both sizes come from the parent's
			// ElementBitsize.
			if (parent.IsMultiInstanceMember())
			{
				// Die CompleteBitsize muss die ElementBitsize sein. Ein AOS von PIDSupervisionOUT_typ wird dann von IEC getrigger um ein vielfaches geteilt. Sieht widerum wie ein AOS aus
				int no1 = parent.TypeData.ArrayElementCount;
				this.CompleteBitsize = this.ElementBitsize = parent.CompleteBitsize / no1;
			}
			else
			{
				this.CompleteBitsize = parent.ElementBitsize;
				this.ElementBitsize = parent.ElementBitsize;
			}


			#endregion
			#region make relative offset


			// Bool elements take one bit each, with the last dimension padded to whole bytes: for
			// [0..1, 0..9] the last length 10 rounds to 16, so [1, 3] gives 1 * 16 + 3 = 19.
			if (td.TypeName.Equals("Bool", System.StringComparison.InvariantCultureIgnoreCase))
			{
				int[] indeces = indices;
				var aDims = parent.TypeData.ArrayDimensions.ToList();
				int rOffset = 0;
				for (int i = 0; i < aDims.Count; i++)
				{
					bool lastDim = (i == aDims.Count - 1);
					int dimSize = (aDims[i].UpperBound - aDims[i].LowerBound + 1);
					rOffset *= lastDim ? (dimSize + 7) / 8 * 8 : dimSize;
					rOffset += indeces[i] - aDims[i].LowerBound;
				}
				RelativeBitoffset = rOffset;
			}
			else
			{
				// Other types use the flat index times the element size, e.g. flat index 8 with
				// 16-bit elements gives offset 128.
				int cAbsIndex = (int)ArrayIpiMemberContainer.MakeAbsoluteIndex(parent, indices);
				RelativeBitoffset = cAbsIndex * ElementBitsize;
			}
			#endregion
		}

		#endregion

		/// <summary>
		/// Derived from the parent's id on every read, with its last array index replaced by these
		/// indices.
		/// </summary>
		public override MSDMemberId IpiMemberID { get { return ((IpiMember) Parent).IpiMemberID.ReplaceLastArrayIndex(Indices); } }
		public override bool IsArrayElement { get { return true; } }

		/// <summary>
		/// Indices are joined with "," here and in QuotedName, while ToString uses ", ".
		/// </summary>
		public override string RelativeName { get { return base.RelativeName + "[" + string.Join(",", Indices) + "]"; } }
		public override string QuotedName { get { return base.QuotedName + "[" + string.Join(",", Indices) + "]"; } }

		public override object GetService(System.Type serviceType)
		{
			if (serviceType == typeof(IStructureItem) || serviceType == typeof(IStructureItemIndexed))
			{
				// A new structure item is built on each request.
				MemberStructureDataUsingIPIMember msdMember = MemberStructureDataUsingIPIMember.Create(this, Welrator.Lang.BlockInterface.MemberStructureData.MsdViewElements.StructureItem);
				return new UnifiedArrayStructureItem(msdMember);
			}
			return base.GetService(serviceType);
		}

		public int[] Indices { get; }

		public override string ToString()
		{
			var str = new StringBuilder();
			if (Indices != null)
			{
				str.Append(Name + "[");
				str.Append(string.Join(", ", Indices));
				str.Append("]");
			}
			return str.ToString();
		}
	}
}
