using Siemens.Automation.OMSPlus.Managed;
using IMember = Siemens.Welrator.PlcLanguages.Public.BlockInterface.IMember;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.OMSp
{
	/// <summary>
	/// Wrapper for the root object of an array of structs.
	/// </summary>
	internal sealed class StructuredArrayRoot : ITypeInfoRoot
	{
		/// <summary>
		/// The layout is read once at construction, so later layout changes to the member are not
		/// seen by this root.
		/// </summary>
		private readonly TargetInfo m_TargetInfo;
		private readonly IMember m_StructuredArray;
		private readonly Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.IMemberLayout m_Layout;

		public StructuredArrayRoot(IMember structuredArray, TargetInfo targetInfo)
		{
			m_TargetInfo = targetInfo;
			m_StructuredArray = structuredArray;
			m_Layout = structuredArray.MemoryLayout.Member;
		}

		/// <summary>
		/// Sizes from the layout are in bits and are divided by 8, so a 100-bit layout gives a
		/// TComSize of 12 bytes (remainder dropped).
		/// </summary>
		public TypeInfoParams GetTypeInfoParams()
		{
			TypeInfoParams returnValue = new TypeInfoParams(m_TargetInfo)
			{
				Name = m_StructuredArray.Name,
				Rid = new Rid((uint)m_StructuredArray.TypeData.GetCurrentRId()),
				TComSize = (uint)m_Layout.TComSize / 8,
				BlobSizes = this.BlobSizes,
				IsCompareRelevant = true
			};
			return returnValue;
		}

		/// <summary>
		/// An array-of-structs root always has exactly one child: the array member itself.
		/// </summary>
		public System.Collections.Generic.IEnumerable<AoSTypeInfoMember> Children()
		{
			yield return new AoSTypeInfoMember(m_StructuredArray, m_TargetInfo);
		}

		/// <summary>
		/// Volatile and Retain both get the old-layout size and Classic gets the structure-layout
		/// size; below project OMS 320 no blob sizes are set at all.
		/// </summary>
		private BlobSizes BlobSizes
		{
			get
			{
				// WARNING! don't forget to change version in condition
				// if you create only old (nena) blob sizes.
				if (m_TargetInfo.OmsVersion.ProjectOMS >= 320)
				{
					// The padded size is in bits, so 64 bits become 8 bytes; a size that is not a
					// multiple of 8 is truncated.
					uint byteSizeOldLayout = (uint)(m_Layout.GetPaddedSize(Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.MemoryLayoutKind.OldLayout) / 8);
					uint byteSizeFbLayout = (uint)(m_Layout.GetPaddedSize(Welrator.PlcLanguages.Public.BlockInterface.MemoryLayout.MemoryLayoutKind.StructureLayout) / 8);
					return new BlobSizes(byteSizeOldLayout, byteSizeOldLayout, byteSizeFbLayout);
				}
				else
				{
					// Can't just return current blob size, because the structured array root stands, in the case of an array of UDT,
					// for the first array element which is the UDT type. The cpu layout may give a combination of 0, which cannot be used
					// for the new udt type info.
					return null;
				}
			}
		}
	}
}
