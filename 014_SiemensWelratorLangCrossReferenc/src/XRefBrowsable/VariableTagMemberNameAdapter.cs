/*
 * Read-only "Name" property of a variable-index tag member, computed on each read from the tag's
 * data type, the member id path and the index information. PropertyValue resolves the member
 * through BrowsableHelper and joins its access parts into one string. Both setters throw, and the
 * adapter reports no service, converter, editor, owner or change events.
 */
using System;
using System.ComponentModel;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.CrossReference.Utilities;
using Siemens.Welrator.Lang.Model.Idents;
using Siemens.Welrator.Lang.XRef;
using Siemens.Welrator.Lang.XRef.Utilities;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CrossReference;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.CrossReference.XRefBrowsable
{
	class VariableTagMemberNameAdapter : IPropertyAdapter
	{
		private readonly ICoreObject m_Tag;
		private readonly ArrayOfUInt m_IdPath;
		private readonly XRefIndexInformation m_IndexInformation;

		public VariableTagMemberNameAdapter(ICoreObject rootObject, ArrayOfUInt idPath, XRefIndexInformation indexInformation)
		{
			m_Tag = rootObject;
			m_IdPath = idPath;
			m_IndexInformation = new XRefIndexInformation(indexInformation);
		}

		public object GetService(Type serviceType)
		{
			return null;
		}

		public object PropertyValue
		{
			get
			{
				IBLTag tagBusinessLogic = m_Tag.AccessService<IBusinessLogicConnector>().GetBusinessLogic("Siemens.Automation.DomainServices.TagService") as IBLTag;
				// The two failures give different results: null when there is no tag business
				// logic or data type here, an empty string when the member cannot be resolved
				// below.
				if (tagBusinessLogic == null || tagBusinessLogic.DataType == null)
				{
					return null;
				}
				var iMember = BrowsableHelper.GetInterfaceMember(tagBusinessLogic.DataType.CoreObject, m_IdPath, m_IndexInformation);
				if (iMember == null)
				{
					return string.Empty;
				}
				var parts = iMember.AccessPath.AccessParts;
				// The builder gets Separator.Unit, Separator.Path, "^" and empty strings as its
				// settings. The parts come from GetAccessParts, which receives the id path, the
				// index information and the member's own access parts, and each part is added with
				// quoting disabled.
				var stringBuilder = new XRefStringBuilder(string.Empty, Separator.Unit, Separator.Path, "^", string.Empty);
				foreach (var part in BrowsableHelper.GetAccessParts(m_IdPath, m_IndexInformation, parts))
				{
					stringBuilder.AddAccess(part, XRefStringBuilder.Quote.Never);
				}
				return stringBuilder.ToString();
			}
			set
			{
				throw new IECPL_XRefException("AccessViolation: It is not allowed to set property value for variable tag member property adapter!");
			}
		}

		public void SetValueWithoutCommand(object value)
		{
			throw new IECPL_XRefException("AccessViolation: It is not allowed to set value without command for variable tag member property adapter!");
		}

		public TypeConverter TypeConverter
		{
			get { return null; }
		}

		public object TypeEditor
		{
			get { return null; }
		}

		public bool ReadOnly
		{
			get { return true; }
		}

		public bool Browsable
		{
			get { return true; }
		}

		/// <summary>
		/// The property is listed (Browsable) but reported as not enabled and read-only.
		/// </summary>
		public bool Enable
		{
			get { return false; }
		}

		public string PropertyName
		{
			get { return "Name"; }
		}

		public object PropertyOwner
		{
			get { return null; }
		}

		public Type PropertyType
		{
			get { return typeof(string); }
		}

		event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
		{
			add { }
			remove { }
		}
	}
}
