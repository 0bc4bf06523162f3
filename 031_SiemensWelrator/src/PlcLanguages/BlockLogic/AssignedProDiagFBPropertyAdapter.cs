/*
 * Exposes a block-interface member's "AssignedProDiagFB" setting as a single string attribute,
 * with one instance serving every property-adapter, attribute and data-exchange interface it
 * declares. Reads and writes both go to a handler resolved from the working context when the
 * object is built. A write takes a block name, looks up an FB of that name through the target info
 * of the member's block, and checks it before passing it to the handler. An empty name that finds
 * no block passes validation, and the handler then receives a null block. The type converter is
 * stored by SetTypeConverter and returned by both TypeConverter properties, so it stays null until
 * that call.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.Openness.ObjectModel;
using Siemens.Automation.Openness.ObjectModel.DataExchange;
using Siemens.Welrator.Lang.ProDiagSv.DOLInternal.Openness;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Collections.Generic;
using System.ComponentModel;

#pragma warning disable 1591 // XML-Kommentar für öffentlich sichtbaren Typ oder Element

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	internal class AssignedProDiagFBPropertyAdapter : IPropertyAdapter, IServiceProvider, IDynamicAttribute,
		IAttributeSimple, IAttributePropertyAdapter, IAttribute, IAttributeReadAccess, IAttributeWriteAccess, ISimpleTypes, IAttributeServiceProvider, IAttributeDataExchangeService,
			IAttributeService, IDataExchangeTypeConverter
	{
		private readonly IMember m_Member;
		private readonly IOpnsAssignedProDiagFBHandler m_AssignedProDiagFBHandler;
		private TypeConverter m_TypeConverter;

		//------------------------------------------------------------
		// Constructors
		//------------------------------------------------------------

		#region Constructors

		internal AssignedProDiagFBPropertyAdapter(IMember member, IWorkingContext workingContext)
		{
			// Both arguments are checked before the handler is resolved, so a partly built adapter
			// is never created.
			this.m_Member = member ?? throw new ArgumentNullException("member");
			if (workingContext == null) {
				throw new ArgumentNullException("workingContext");
			}
			// The handler is resolved once here, and every later read and write of the attribute
			// goes through this same instance.
			m_AssignedProDiagFBHandler = workingContext.DlcResolver.Get<IOpnsAssignedProDiagFBHandler>();
		}

		#endregion

		//------------------------------------------------------------
		// IPropertyAdapter
		//------------------------------------------------------------

		#region IPropertyAdapter Members

		object IPropertyAdapter.PropertyValue
		{
			get {
				return m_AssignedProDiagFBHandler.GetAssignedProDiagFB(m_Member);
			}
			// A non-string value fails the cast with InvalidCastException, while null becomes the
			// empty string. The order matters: the block must be looked up before ValidateValue
			// can tell "not found" apart from "no name given".
			set {
				string supervisionFbName = ((string)value) ?? String.Empty;
				OpnsStaticHelper.CheckForName(supervisionFbName, "AssignedProDiagFB", null, null);
				ICodeBlock supervisionFb = GetSupervisionFb(supervisionFbName);

				ValidateValue(supervisionFb, supervisionFbName);

				m_AssignedProDiagFBHandler.SetAssignedProDiagFB(supervisionFb, m_Member);
			}
		}

		TypeConverter IPropertyAdapter.TypeConverter
		{
			get { return m_TypeConverter; }
		}

		object IPropertyAdapter.TypeEditor
		{
			get { return null; }
		}

		bool IPropertyAdapter.ReadOnly
		{
			get { return false; }
		}

		bool IPropertyAdapter.Browsable
		{
			get { return true; }
		}

		bool IPropertyAdapter.Enable
		{
			get { return true; }
		}

		string IPropertyAdapter.PropertyName
		{
			get { return "AssignedProDiagFB"; }
		}

		object IPropertyAdapter.PropertyOwner
		{
			get {
				return m_Member;
			}
		}

		Type IPropertyAdapter.PropertyType
		{
			get {return typeof(string); }
		}

		/// <summary>
		/// Subscribing or unsubscribing throws, so callers cannot observe value changes through
		/// this adapter.
		/// </summary>
		event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
		{
			add { throw new NotSupportedException(); }
			remove { throw new NotSupportedException(); }
		}

		#endregion

		#region IServiceProvider Members

		/// <summary>
		/// Only these three interface types return this object; any other type gives null, even
		/// interfaces this class implements, such as IAttributeService.
		/// </summary>
		public object GetService(Type serviceType)
		{
			if (serviceType == typeof(IPropertyAdapter))
				return this;
			if (serviceType == typeof(IDynamicAttribute))
				return this;
			if (serviceType == typeof(IAttributeDataExchangeService))
				return this;

			return null;
		}

		#endregion

		#region IPropertyAdapter Members

		/// <summary>
		/// Goes through the same setter, so the name check, lookup and language validation all
		/// still apply.
		/// </summary>
		void IPropertyAdapter.SetValueWithoutCommand(object value)
		{
			((IPropertyAdapter)this).PropertyValue = value;
		}

		#endregion

		//------------------------------------------------------------
		// IMetaAttribute
		//------------------------------------------------------------

		#region IMetaAttribute Members

		public string Name
		{
			get { return "AssignedProDiagFB"; }
		}

		#endregion

		#region IAttribute Members

		public IPublicationProvider ReadPublicationProvider
		{
			get { return PublicationProvider.PublishedDataExchange; }
		}

		#endregion

		#region IAttributePropertyAdapter Members

		/// <summary>
		/// Resolves through DynamicAttributeNameWithPrefix to PropertyName, so all three names are
		/// the same "AssignedProDiagFB" literal.
		/// </summary>
		public string PropertyAdapterName
		{
			get { return ((IDynamicAttribute)this).DynamicAttributeNameWithPrefix; }
		}

		#endregion

		#region IAttribute Members

		public IPublicationProvider WritePublicationProvider
		{
			get { return PublicationProvider.PublishedDataExchange; }
		}



		#endregion

		#region ISimpleType Members

		public IEnumerable<Type> SimpleTypes
		{
			get { return new[] { typeof(string) }; }
		}

		#endregion

		#region IAttributeService Members

		/// <summary>
		/// Unlike GetService(Type), this throws NotSupportedException instead of returning null
		/// when the object does not implement T.
		/// </summary>
		public T GetService<T>() where T : class, IAttributeService
		{
			T result = this as T;

			if (result == null)
				throw new NotSupportedException(string.Format("Service '{0}' not supported.", typeof(T)));
			return result;
		}

		#endregion

		#region IDynamicAttribute

		string IDynamicAttribute.DynamicAttributeNameWithPrefix
		{
			get { return ((IPropertyAdapter)this).PropertyName; }
		}

		/// <summary>
		/// The string comparison is exact and case-sensitive, so "assignedprodiagfb" is not
		/// recognised.
		/// </summary>
		bool IDynamicAttribute.IsDynamicAttribute(string attributeName)
		{
			return attributeName == "AssignedProDiagFB";
		}

		void IDynamicAttribute.SetTypeConverter(TypeConverter typeConverter)
		{
			m_TypeConverter = typeConverter;
		}

		#endregion

		#region IAttributeDataExchangeService Members

		DataExchangeAttributeAccess IAttributeDataExchangeService.Access
		{
			get { return DataExchangeAttributeAccess.None; }
		}

		TypeConverter IDataExchangeTypeConverter.TypeConverter
		{
			get { return m_TypeConverter; }
		}

		#endregion

		//------------------------------------------------------------
		// Other methods
		//------------------------------------------------------------

		#region Other methods

		private ICodeBlock GetSupervisionFb(string supervisionFbName)
		{
			// Names are resolved relative to the block that owns the member. If no target info is
			// found, the lookup is skipped and null is returned.
			ITargetInfoContainer iecplObject = IecplUtilities.GetTargetInfo(m_Member.MemberView.Block);
			// The lookup uses block class FB, and the result is kept only if it is also a code
			// block; otherwise it is null and reported as not found.
			var supervisionFb = iecplObject?.Lookup.FindBlockByName(null, supervisionFbName, BlockClass.FB) as ICodeBlock;
			return supervisionFb;
		}

		/// <summary>
		/// Both the FB name and the member name must pass the name check before the language is
		/// compared.
		/// </summary>
		private static void CheckValidAssignedProDiagFb(IMember member, ICodeBlock functionBlock)
		{
			OpnsStaticHelper.CheckForName(functionBlock.Name, "AssignedProDiagFB", null, null);
			OpnsStaticHelper.CheckForName(member.Name, "AssignedProDiagFB", null, null);

			Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage lang = functionBlock.Language;
			// Only a PDIAG block is accepted. For example, a found FB written in another language
			// raises a feedback error that names that language.
			if (Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage.PDIAG != lang) {
				throw new UserException("FeedbackOpenness", "Openness_FeedBack_LanguageSpecificNotSupportedTagOrAttribute", new MultilingualText("AssignedProDiagFB"), new MultilingualText(lang.ToString()));
			}
		}

		/// <summary>
		/// For "FB1" found with a PDIAG language, no exception is thrown. For "FB1" not found, the
		/// block-name error is raised. For "" not found, nothing is thrown.
		/// </summary>
		private void ValidateValue(ICodeBlock supervisionFb, string supervisionFbName)
		{
			if (m_Member != null && supervisionFb != null) {
				CheckValidAssignedProDiagFb(m_Member, supervisionFb);
			}

			if (!String.IsNullOrEmpty(supervisionFbName) && supervisionFb == null) {
				throw new UserException("FeedbackOpenness", "Opns_BlockNameError", new MultilingualText(supervisionFbName), new MultilingualText("the current block doesn't exist in the given project"));
			}
		}

		private bool IsMemberValidForAssignedProDiagFB()
		{
			// Only sequence variables that are no arrays are allowed
			if (m_Member.TypeData.IsArray || m_Member.TypeData.BaseOperandType != TypeClass.Sequence) {
				return false;
			}

			return true;
		}

		#endregion
	}
}
