using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.CrossReference.Utilities;
using Siemens.Welrator.Lang.CrossReference.XRefBrowsable.util;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.PlcLanguages.CrossReference;

namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable
{
	/// <summary>
	/// A member of a block's interface or of a tag accessed with a variable index (a[i]) as the cross-reference shows
	/// it: the root object, the member's id path and the indexes of the access (a variable one as any index). Where the
	/// access has fixed indexes only, the member's own browsable stands for it.
	/// </summary>
	class UnifiedMemberAccessXRefBrowsable : XRefBrowsableBase
	{
		private readonly ArrayOfUInt m_IdPath;
		private readonly XRefIndexInformation m_IndexInformation;
		private ImageResource m_Icon;

		public UnifiedMemberAccessXRefBrowsable(ICoreObject rootObject, ArrayOfUInt idPath, XRefIndexInformation indexInformation)
			: base(rootObject)
		{
			m_IdPath = idPath;
			m_IndexInformation = new XRefIndexInformation(indexInformation);
		}

		/// <summary>The browsable of a variable index access; null where the access has fixed indexes only.</summary>
		public static IBrowsable CreateXRefBrowsableIfVariableIndexAccess(ICoreObject rootObject, ArrayOfUInt idPath, XRefIndexInformation indexInformation, bool isTagMember)
		{
			return IecplXRefSupportUtil.HasVariableIndexInformation(indexInformation)
				? CreateXRefBrowsable(rootObject, idPath, indexInformation, isTagMember)
				: null;
		}

		/// <summary>
		/// The browsable of a member access: for a tag's member that of the tag member (a variable index access of
		/// its own where the indexes are variable), for a block's member this one where the indexes are variable,
		/// else the member's.
		/// </summary>
		public static IBrowsable CreateXRefBrowsable(ICoreObject rootObject, ArrayOfUInt idPath, XRefIndexInformation indexInformation, bool isTagMember)
		{
			if (isTagMember)
			{
				return XRefBrowsableUtil.GetTagMemberBrowsable(rootObject, idPath, indexInformation);
			}
			if (IecplXRefSupportUtil.HasVariableIndexInformation(indexInformation))
			{
				return new UnifiedMemberAccessXRefBrowsable(rootObject, idPath, indexInformation);
			}
			return (BrowsableHelper.GetInterfaceMember(rootObject, idPath, indexInformation) as System.IServiceProvider)?.GetService(typeof(IBrowsable)) as IBrowsable;
		}

		public ArrayOfUInt IdPath => m_IdPath;

		public XRefIndexInformation GetIndexInformation()
		{
			return m_IndexInformation;
		}

		public override string TypeName
		{
			get
			{
				return "INTERNAL.Siemens.Welrator.Lang.CrossReference.XRefBrowsable.UnifiedMemberAccessXRefBrowsable";
			}
		}

		public override ImageResource GetIcon()
		{
			return m_Icon ?? (m_Icon = new ImageResource(typeof(Resources.Resources), "ico_iecpl_elementInterface"));
		}
	}
}
