using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
	/// <summary>
	/// Defines a convenience class for public process handling across plc language assemblies.
	/// </summary>
	public sealed class IecplUtilitiesFacade : 
		IIecplFacade
	{
		#region members ********************************************************

		/// <summary>
		/// Singleton.
		/// </summary>
		public static readonly IIecplFacade Instance = new IecplUtilitiesFacade();

		#endregion

		#region construction ***************************************************

		/// <summary>
		/// Singleton.
		/// </summary>
		private IecplUtilitiesFacade()
		{
		}

		#endregion

		#region IIecplFacade Members ************************************************

		/// <summary>
		/// Gets the <see cref="IBusinessLogicObject"/> representation of the block.
		/// </summary>
		/// <param name="block">The <paramref name="block"/> to get the business logic representation.</param>
		/// <returns>The <see cref="IBusinessLogicObject"/> representation of the block.</returns>
		public IBusinessLogicObject GetBusinessLogicBlock(ICoreObject block)
		{
			return IecplUtilities.GetBusinessLogicBlock(block);
		}

		/// <summary>
		/// Gets an instance of <see cref="IIECPLObject"/> which may be used to access the
		/// plc specific energy of the provided <paramref name="block"/>.
		/// </summary>
		/// <param name="block">The <paramref name="block"/> to get the <see cref="IIECPLObject"/> instance for.</param>
		/// <returns>An <see cref="IIECPLObject"/> instance for the provided <paramref name="block"/>.</returns>
		public IIECPLObject GetIECPLObject(ICoreObject block)
		{
			return IecplUtilities.GetIECPLObject(block);
		}

		/// <summary>
		/// Gets an instance of <see cref="IBlockBase"/> for the provided <paramref name="block"/>.
		/// </summary>
		/// <param name="block">The <paramref name="block"/>.</param>
		/// <returns>An <see cref="IBlockBase"/> instance for the provided <paramref name="block"/>.</returns>
		public IBlockBase GetBlockBL(ICoreObject block)
		{
			return IecplUtilities.GetBlockBL(block);
		}

		/// <summary>
		/// Provides TryCast for the business logic for a block.
		/// </summary>
		/// <typeparam name="T">Requested interface from block business logic</typeparam>
		/// <param name="block">Block to cast. Can be null.</param>
		/// <returns>null if block is null or is not an instance of requested interface</returns>
		public T TryGetBlockBL<T>(ICoreObject block) where T : class, IBlockBase
		{
			return IecplUtilities.TryGetBlockBL<T>(block);
		}

		/// <summary>
		/// Gets the abosulte name of the plc object <paramref name="iecplObject"/>.
		/// </summary>
		/// <param name="iecplObject">The plc object.</param>
		/// <returns>The absolute name.</returns>
		public string GetAbsoluteName(IIECPLObject iecplObject)
		{
			return IecplUtilities.GetAbsoluteName(iecplObject);
		}

		public string GetExtendedName(IIECPLObject iecplObject)
		{
			return IecplUtilities.GetExtendedName(iecplObject);
		}

		public string GetNameWithUnit(IIECPLObject iecplObject)
		{
			return IecplUtilities.GetNameWithUnit(iecplObject);
		}

		public bool GetFSystemProperty(IBlock block, string propertyName, bool defaultValue)
		{
			return InternalUtilities.GetFSystemProperty(block, propertyName, defaultValue);
		}

		/// <summary>
		/// Checks if the given block is located inside the "Global Libary">.
		/// </summary>
		/// <param name="block">The block to check.</param>
		/// <returns>The result of the check.</returns>
		public bool IsInsideLibraryEnvironment(ICoreObject block)
		{
			return IecplUtilities.IsInsideLibaryEnvironment(block);
		}

		/// <summary>
		/// Checks if the given block is located inside a custom type library.
		/// </summary>
		/// <param name="block">The block to check.</param>
		/// <returns>The result of the check.</returns>
		public bool IsInsideMasterCopies(ICoreObject block)
		{
			return IecplUtilities.IsInsideMasterCopies(block);
		}

		/// <summary>
		/// Gets a value indicating whether the given block is located in a type library.
		/// </summary>
		/// <param name="block">The block.</param>
		/// <returns><c>true</c> when the block is in a library otherwise <c>false</c>.</returns>
		public bool IsInsideTypeLibrary(ICoreObject block)
		{
			return IecplUtilities.IsInsideTypeLibrary(block);
		}

		public bool IsFailsafeBlock(IBlock block)
		{
			return IecplUtilities.IsFailsafeBlock(block);
		}

		/// <see cref="IIecplFacade.IsFailsafeCompliant(IUserDataType)"/>
		public bool IsFailsafeCompliant(IUserDataType userDataType)
		{
			// Checked here because the next line dereferences CoreObject.
			if (userDataType == null)
			{
				throw new ArgumentNullException(nameof(userDataType));
			}

			// The classifier is loaded by service name from the object's own context.
			var classifier = userDataType.CoreObject.TryLoadDlc<IClassifier>("Siemens.Welrator.Safety.Tia.FClassifier.FailsafeClassifierService");
			// The && short-circuit means the value is read and cast to bool only after the
			// property is confirmed present. A missing property yields false, not an exception.
			return classifier != null &&
				   classifier.HasDomainProperty(userDataType.CoreObject, "FailsafeCompliant") == ClassifierResult.Ok &&
				   (bool)classifier.GetDomainPropertyValue(userDataType.CoreObject, "FailsafeCompliant");
		}

		/// <summary>
		/// Gets the controller target the browsable belongs to.<br/>
		/// In case the plc target cannot be found, <c>null</c> is returned.
		/// </summary>
		/// <param name="browsableObject">The browsable.</param>
		/// <returns>The controller target</returns>
		/// <exception cref="ArgumentNullException">In case <paramref name="browsableObject"/> is <c>null</c>.</exception>
		/// <exception cref="InvalidOperationException">If the target cannot be determined.</exception>
		public ICoreObject GetControllerTarget(IBrowsable browsableObject)
		{
			return IecplUtilities.GetControllerTarget(browsableObject);
		}

		/// <inheritdoc cref="IecplUtilities.GetControllerTarget"/>
		public ICoreObject GetControllerTarget(IBrowsable browsableObject, Func<IDomainContext, ICoreObject> func)
		{
			return IecplUtilities.GetControllerTarget(browsableObject, func);
		}

		/// <summary>
		/// Gets the CoreObject from the browser element.
		/// </summary>
		/// <param name="browserElement">The browser element whose block's CoreObject should be returned.</param>
		/// <param name="tryDomainContext">if set to <c>true</c> domain context lookup will be tried first before browser context.</param>
		/// <returns>The CoreObject in the browser element.</returns>
		/// <exception cref="System.ArgumentException">In case <paramref name="browserElement"/> does not contain a block.</exception>
		/// <exception cref="System.ArgumentNullException">In case <paramref name="browserElement"/> is null.</exception>
		/// <remarks>
		/// The method supports translation of <see cref="IDomainContext"/>.
		/// </remarks>
		public ICoreObject GetCoreObjectFromBrowsable(IBrowsable browserElement, bool tryDomainContext)
		{
			return IecplUtilities.GetCoreObjectFromBrowsable(browserElement, tryDomainContext);
		}

		/// <summary>
		/// Gets a value indicating whether the given block corresponds to a classic plc.
		/// </summary>
		/// <param name="block">The block to be checked.</param>
		/// <returns>True, if the block corresponds to a classic plc, False otherwise.</returns>
		public bool IsClassicPLC(ICoreObject block)
		{
			return IecplUtilities.IsClassicPLC(block);
		}

		/// <summary>
		/// Gets a value indicating whether the given block corresponds to a plus plc.
		/// </summary>
		/// <param name="block">The block to be checked.</param>
		/// <returns>True, if the block corresponds to a plus plc, False otherwise.</returns>
		public bool IsPlusPLC(ICoreObject block)
		{
			return IecplUtilities.IsPlusPLC(block);
		}

		/// <summary>
		/// Gets a value indidcating whenether the given scope corresponds to exchange In-/Out for welrators memory cards.
		/// </summary>
		/// <param name="context">The scope to be checked.</param>
		/// <returns>True, if the scope corresponds to a welrator memory card, False otherwise.</returns>
		public bool IsWelratorMemoryCardContext(ICoreObject contextObject)
		{
			return IecplUtilities.IsWelratorMemoryCardContext(contextObject);
		}

		/// <summary>
		/// Gets a value indidcating whenether the given scope corresponds to exchange In-/Out for micro memory cards.
		/// </summary>
		/// <param name="context">The scope to be checked.</param>
		/// <returns>True, if the scope corresponds to a micro memory card, False otherwise.</returns>
		public bool IsMicroMemoryCardContext(ICoreObject contextObject)
		{
			return IecplUtilities.IsMicroMemoryCardContext(contextObject);
		}

		/// <summary>
		/// Gets a value indidcating whenether the given scope corresponds to exchange In-/Out for a memory card.
		/// </summary>
		/// <param name="context">The scope to be checked.</param>
		/// <returns>True, if the scope corresponds to a welrator memory card, False otherwise.</returns>
		public bool IsMemoryCardContext(ICoreObject contextObject)
		{
			return IecplUtilities.IsMemoryCardContext(contextObject);
		}

		/// <see cref="IIecplFacade.GetTargetInfo(ICoreObject)"/>
		public ITargetInfoContainer GetTargetInfo(ICoreObject blockOrTarget)
		{
			return IecplUtilities.GetTargetInfo(blockOrTarget);
		}

		/// <see cref="IIecplFacade.GetPlcFeatureSetProvider(ICoreObject)"/>
		public IFeatureSetProvider GetPlcFeatureSetProvider(ICoreObject blockOrTarget)
		{
			// Reads the provider from the target info container of the block or target. It has the
			// same lookup rules as GetTargetInfo.
			return GetTargetInfo(blockOrTarget)?.FeatureSetProvider;
		}

		/// <summary>
		/// Gets the controller target <see cref="ICoreObject"/> the given <paramref name="coreObject"/> belongs to.
		/// </summary>
		/// <param name="coreObject">The <see cref="ICoreObject"/> is may not be null.</param>
		/// <returns>The controller target.</returns>
		/// <exception cref="ArgumentNullException">In case <paramref name="coreObject"/> is null.</exception>
		/// <exception cref="InvalidOperationException">In case the controller target cannot be determined.</exception>
		public ICoreObject GetControllerTarget(ICoreObject coreObject)
		{
			return IecplUtilities.GetControllerTarget(coreObject);
		}

		/// <see cref="IIecplFacade.IsScopeNotOffline(ICoreObject)"/>
		public bool IsScopeNotOffline(ICoreObject scopeObject)
		{
			return IecplUtilities.IsScopeNotOffline(scopeObject);
		}

		/// <see cref="IIecplFacade.IsScopeNotOffline(IWorkingContext)"/>
		public bool IsScopeNotOffline(IWorkingContext scopeObject)
		{
			return IecplUtilities.IsScopeNotOffline(scopeObject);
		}

		/// <see cref="IIecplFacade.IsScopeOffline(ICoreObject)"/>
		public bool IsScopeOffline(ICoreObject scopeObject)
		{
			return IecplUtilities.IsScopeOffline(scopeObject);
		}

		/// <see cref="IIecplFacade.IsScopeOffline(IWorkingContext)"/>
		public bool IsScopeOffline(IWorkingContext scopeObject)
		{
			return IecplUtilities.IsScopeOffline(scopeObject);
		}

		/// <summary>
		/// Gets a value indicating whether the given <paramref name="scopeObject"/> is life list.
		/// </summary>
		/// <param name="scopeObject">The scope to be checked.</param>
		/// <returns>True, if the scope corresponds to life list, False otherwise.</returns>
		public bool IsScopeLifeList(ICoreObject scopeObject)
		{
			return IecplUtilities.IsScopeLifeList(scopeObject);
		}

		/// <summary>
		/// Gets a value indicating whether the given <paramref name="scopeObject"/> is a card Reader scope.
		/// </summary>
		/// <param name="scopeObject">The scope to be checked.</param>
		/// <returns>True, if the scope corresponds to a card reader, False otherwise.</returns>
		public bool IsScopeCardReader(ICoreObject scopeObject)
		{
			return IecplUtilities.IsScopeCardReader(scopeObject);
		}

		/// <summary>
		/// Gets a value indicating whether the given <paramref name="scopeObject"/> is memory card file.
		/// </summary>
		/// <param name="scopeObject">The scope to be checked.</param>
		/// <returns>True, if the scope corresponds to a memory card file, False otherwise.</returns>
		public bool IsScopeMemoryCardFile(ICoreObject scopeObject)
		{
			return IecplUtilities.IsScopeMemoryCardFile(scopeObject);
		}

		/// <summary>
		/// Gets a value indicating whether the given <paramref name="scopeObject"/> is Project.
		/// </summary>
		/// <param name="scopeObject">The scope to be checked.</param>
		/// <returns>True, if the scope corresponds to a project, False otherwise.</returns>
		public bool IsScopeProject(ICoreObject scopeObject)
		{
			return IecplUtilities.IsScopeProject(scopeObject);
		}

		/// <summary>
		/// Gets a value indicating whether the given <paramref name="scopeObject"/> is a library.
		/// </summary>
		/// <param name="scopeObject">The scope to be checked.</param>
		/// <returns>True, if the scope corresponds to a library, False otherwise.</returns>
		public bool IsScopeLibrary(ICoreObject scopeObject)
		{
			return IecplUtilities.IsScopeLibrary(scopeObject);
		}

		/// <summary>
		/// Gets the corresponding CoreObject scope of the given DOL scope.
		/// </summary>
		/// <param name="scopeObject">The scope to be checked.</param>
		/// <returns>Associated CoreObject scope of the given scope.</returns>
		public string GetCoreScope(ICoreObject scopeObject)
		{
			return IecplUtilities.GetCoreScope(scopeObject);
		}

		/// <summary>
		/// Prepares the lookup of target info instances for this plc.
		/// </summary>
		/// <param name="controllerTarget">The plc where is plc is used. This information is only internal and may be changed.</param>
		/// <param name="plc">The plc where the compile on request feature provider is used by.</param>
		/// <exception cref="System.ArgumentNullException">If <paramref name="controllerTarget"/> or <paramref name="plc"/> is null.</exception>
		public void PrepareTargetInfoLookup(ICoreObject controllerTarget, ITargetInfoContainer plc)
		{
			// Registers the container for controllerTarget so later GetTargetInfo calls can find
			// it. Call this before those lookups.
			IecplUtilities.PrepareTargetInfoLookup(controllerTarget, plc);
		}

		#endregion
	}
}
