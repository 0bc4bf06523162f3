/*
 * Adapts an ITagType to the constant datatype and SPL type interfaces, forwarding almost every
 * member to the wrapped type.
 */
using static Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.GlobalConstant.ConstantsSubsystem;
using Siemens.Welrator.Lang.Tags.DOLExternal.Tag;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLInternal.TypeSystem;

namespace Siemens.Welrator.Lang.IdentManager.DOL.DependencyAbstraction.SplGlobalConstants
{
	internal sealed class SplGlobalConstantDataType : IIMConstantDatatype, ISplTypeInternal, ISplType
	{
		private readonly ITagType m_Type;

		/// <summary>
		/// -1 marks "not computed yet". The first read of BitSize derives the value from TypeClass
		/// and caches it.
		/// </summary>
		private int m_BitSize = -1;

		public int BitSize
		{
			get
			{
				if (m_BitSize == -1)
				{
					m_BitSize = (int)m_Type.TypeClass.TypeToBitsize();
				}
				return m_BitSize;
			}
		}

		public ISplType BaseType => m_Type.BaseType;

		public ISplType RootType => m_Type.RootType;

		public TypeClass OperandType => m_Type.TypeClass;

		public string Name => m_Type.Name;

		public TypeClass TypeClass => m_Type.TypeClass;

		public uint Rid => m_Type.Rid;

		/// <summary>
		/// Unlike BitSize, this reads SizeInBits from the wrapped type on each access, so the two
		/// sizes come from different sources.
		/// </summary>
		public int BitLength => m_Type.SizeInBits;

		internal SplGlobalConstantDataType(ITagType type)
		{
			m_Type = type;
		}

		public bool IsOfCategory(TypeCategory category)
		{
			return m_Type.IsOfCategory(category);
		}
	}
}
