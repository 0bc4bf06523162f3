/*
 * Reports whether a tag is consistent and compiled. The tag's name, data type and logical address
 * each go through the validator of their property adapter, and the shared error info reports the
 * outcome. A structured root tag also needs the make state of its data type object to carry
 * neither the Interface nor the Externals flag. The working context comes from the tag's core
 * object and, like the entity-id factory and make-state provider, is resolved once and cached.
 */
using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainObject;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.Build.DOLInternal;
using Siemens.Welrator.Lang.IPI.DOLExternal;
using Siemens.Welrator.PlcLanguages.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.Build.DOL
{
	internal class StructureItemStateForTag : IStructureItemState
	{
		internal interface IServices
		{
			IBLTag Tag { get; }
			IErrorInfo ErrorInfo { get; }
		}
		private IDomainEntityIdFactory m_DomainEntityIdFactory;
		private IDomainObjectProvider m_SplMakeStateProvider;
		private readonly IServices m_Services;

		/// <summary>
		/// Names under which the property adapters are looked up in the tag's property container,
		/// one for each validated property.
		/// </summary>
		private const string c_TagNamePropertyAdapter = "Siemens.Automation.DomainServices.IBLTag.Name";
		private const string c_TagDataTypePropertyAdapter = "Siemens.Automation.DomainServices.IBLTag.DataType";
		private const string c_TagLogicalAddressPropertyAdapter = "Siemens.Automation.DomainServices.IBLTag.LogicalAddress";

		private IWorkingContext m_WorkingContext;
		bool IStructureItemState.IsFeatureEnabled
		{
			get { throw new NotSupportedException("This property is not supported anymore"); }
		}

		private IWorkingContext WorkingContext
		{
			get { return m_WorkingContext ?? (m_WorkingContext = m_Services.Tag.GetCoreObject().GetWorkingContext()); }
		}

		private IDomainEntityIdFactory DomainEntityIdFactory
		{
			get { return m_DomainEntityIdFactory ?? (m_DomainEntityIdFactory = WorkingContext.DlcResolver.Get<IDomainEntityIdFactory>()); }
		}

		private IDomainObjectProvider SplMakeStateProvider
		{
			get { return m_SplMakeStateProvider ?? (m_SplMakeStateProvider = WorkingContext.DlcResolver.Get<IDomainObjectProvider>("Siemens.Welrator.Lang.Build.DOL.SplMakeStateProviderDlc")); }
		}

		public StructureItemStateForTag(IServices services)
		{
			m_Services = services ?? throw new ArgumentNullException(nameof(services));
		}

		/// <summary>
		/// A tag that is not a structured root passes once its properties validate; only structured
		/// root tags reach the make-state check.
		/// </summary>
		public bool IsConsistentAndCompiled()
		{
			var tag = m_Services.Tag;
			if (!IsTagPropertiesValid(tag))
				return false;

			// Check the IDB only if the tag is a structured root tag
			if (!tag.IsStructuredRootTag())
				return true;

			return IsTagDataTypeConsistent(tag);
		}

		/// <summary>
		/// Finds the adapter by name in the tag's IPropertyContainer and returns its validation
		/// service.
		/// </summary>
		private IPropertyValidateValue GetPropertyValidator(IBLTag tag, string propertyAdapterName)
		{
			var container = tag.AccessService<IPropertyContainer>();
			var adapter = container[propertyAdapterName];
			return adapter.AccessService<IPropertyValidateValue>();
		}

		private bool IsTagPropertiesValid(IBLTag tag)
		{
			// Validation must focus on symbol compatibility
			// => restricted to Name, Datatype, LogicalAddress property
			if (!IsPropertyValid(tag, c_TagNamePropertyAdapter, tag.Name))
				return false;
			// Checks run in the order name, data type, logical address, and the first failing
			// property skips the rest.
			if (!IsPropertyValid(tag, c_TagDataTypePropertyAdapter, tag.DataType))
				return false;
			if (!IsPropertyValid(tag, c_TagLogicalAddressPropertyAdapter, tag.LogicalAddress))
				return false;

			return true;
		}

		private bool IsPropertyValid(IBLTag tag, string propertyAdapterName, object propertyValue)
		{
			var feedbackService = m_Services.ErrorInfo;
			var validator = GetPropertyValidator(tag, propertyAdapterName);
			// The same IErrorInfo instance from the services receives every validation, and the
			// result is read from its ErrorState after the call; any state other than Error
			// passes.
			validator.ValidateValue(propertyValue, null, null, feedbackService);
			return feedbackService.ErrorState != ErrorState.Error;
		}

		private bool IsTagDataTypeConsistent(IBLTag tag)
		{
			// The data type must be an IBusinessLogicObject, and the id of its core object, as
			// bytes, keys the make-state lookup.
			var coreObject = ((IBusinessLogicObject)tag.DataType).CoreObject;
			// The entity id is built with the make state provider name and is looked up through
			// the make state provider.
			var domainEntityId = DomainEntityIdFactory.Create(WorkingContext, "Siemens.Welrator.Lang.Build.DOL.SplMakeStateProviderDlc", coreObject.Id.ToByteArray());
			var splMakeState = SplMakeStateProvider.TryGet(typeof(ISplMakeState), domainEntityId) as ISplMakeState;

			return IsConsistent(splMakeState);
		}

		/// <summary>
		/// A missing make state counts as inconsistent. Otherwise only two flags matter: a level
		/// with only Interface set returns false, while a level with neither Interface nor
		/// Externals set returns true.
		/// </summary>
		private static bool IsConsistent(ISplMakeState splMakeState)
		{
			if (splMakeState == null)
				return false;

			var makeLevel = splMakeState.MakeLevel;
			return !(makeLevel.HasFlag(SplMakeLevel.Interface) || makeLevel.HasFlag(SplMakeLevel.Externals));
		}
	}
}
