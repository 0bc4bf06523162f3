/*
 * Mutable property bag for where an error occurred and what it concerns. Null in any nullable UId
 * means that element is absent; ReferenceUId may hold a label UId, since the converter copies
 * LabelUId into it when the reference UId is missing.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Result;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.Factory;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.EOM.FLDEOM.FromEOM.Result
{
	internal class ExtendedErrorInfo : IExtendedErrorInfoEOM
	{
		private int? m_WireUId;
		private int? m_PartUId;
		private int? m_ReferenceUId;
		private string m_ConnectionName;
		private string m_TemplateName;
		private TemplateType? m_TemplateType;
		private IIdentFactoryResult m_IdentFactoryResult;

		public ExtendedErrorInfo()
		{

		}

		public int? WireUId
		{
			get
			{
				return m_WireUId;
			}

			set
			{
				m_WireUId = value;
			}
		}

		public int? PartUId
		{
			get
			{
				return m_PartUId;
			}

			set
			{
				m_PartUId = value;
			}
		}

		public int? ReferenceUId
		{
			get
			{
				return m_ReferenceUId;
			}

			set
			{
				m_ReferenceUId = value;
			}
		}

		public string ConnectionName
		{
			get
			{
				return m_ConnectionName;
			}

			set
			{
				m_ConnectionName = value;
			}
		}

		public string TemplateName
		{
			get
			{
				return this.m_TemplateName;
			}

			set
			{
				this.m_TemplateName = value;
			}
		}

		public TemplateType? TemplateType
		{
			get
			{
				return this.m_TemplateType;
			}

			set
			{
				this.m_TemplateType = value;
			}
		}

		public IIdentFactoryResult IdentFactoryResult
		{
			get
			{
				return this.m_IdentFactoryResult;
			}

			set
			{
				this.m_IdentFactoryResult = value;
			}
		}
	}
}
