/*
 * Singleton utility that reads facts from core objects through interface casts: business logic by
 * service id, the working context, whether the object is a folder, and its subtype.
 */
namespace Siemens.TechTrace.Editor.Common._Helper
{
	using Siemens.Automation.Basics;
	using Siemens.Automation.Basics.Collections.Generic;
	using Siemens.Automation.DomainModel;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Automation.ObjectFrame.BusinessLogic;
	using Siemens.Automation.ObjectFrame.Extensions;
	using Siemens.Automation.ObjectFrame.Meta;
	using Siemens.Automation.ObjectFrame.NameService;

	internal class CoreObjectHelper : ICoreObjectHelper
	{
		#region Private Constants/Fields

		private static ICoreObjectHelper s_Instance;

		#endregion

		#region Public Constructors/Destructors

		public static ICoreObjectHelper Instance => s_Instance ?? (s_Instance = new CoreObjectHelper());

		#endregion

		#region Private Constructors/Destructors

		private CoreObjectHelper() { }

		#endregion

		#region Public  Methods/Operators

		/// <summary>
		/// Throws on a null object or empty id. Returns null when the object is not an
		/// IBusinessLogicConnector or the logic is not a TBusinessLogic.
		/// </summary>
		public TBusinessLogic GetBusinessLogic<TBusinessLogic>(ICoreObject coreObject, string serviceId)
			where TBusinessLogic : class
		{
			ExceptionHelper.ThrowIfNull(coreObject, nameof(coreObject));
			ExceptionHelper.ThrowIfEmpty(serviceId, nameof(serviceId));

			var businessLogicConnector = coreObject as IBusinessLogicConnector;
			return (businessLogicConnector?.GetBusinessLogic(serviceId)) as TBusinessLogic;
		}

		/// <summary>
		/// Returns null for objects that are not IWorkingContextProvider; the factory helper reads
		/// DlcManager from the result directly, so it needs providers.
		/// </summary>
		public IWorkingContext GetWorkingContext(ICoreObject coreObject)
		{
			var provider = coreObject as IWorkingContextProvider;
			return provider?.WorkingContext;
		}

		public bool IsFolder(ICoreObject coreObject)
		{
			return coreObject.IsTypeOf(typeof(FolderData));
		}

		public string GetSubtype(ICoreObject coreObject)
		{
			var coreAttributes = coreObject.GetAttributeSet<ICoreAttributes>();
			return coreAttributes.Subtype;
		}
		#endregion
	}
}
