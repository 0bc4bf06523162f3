using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable
{
	/// <summary>
	/// A jump label of a code block as the cross-reference shows it: the block and the reference id of the
	/// label's ident in the block's ident manager.
	/// </summary>
	class LabelXRefBrowsable : XRefBrowsableBase
	{
		private ImageResource m_Icon;

		public LabelXRefBrowsable(ICoreObject rootObject, int refId)
			: base(rootObject)
		{
			RefId = refId;
		}

		/// <summary>The reference id of the label's ident.</summary>
		public int RefId { get; }

		public override string TypeName
		{
			get
			{
				return "INTERNAL.Siemens.Welrator.Lang.CrossReference.XRefBrowsable.LabelXRefBrowsable";
			}
		}

		public override ImageResource GetIcon()
		{
			return m_Icon ?? (m_Icon = new ImageResource(typeof(Resources.Resources), "ico_iecpl_label"));
		}
	}
}
