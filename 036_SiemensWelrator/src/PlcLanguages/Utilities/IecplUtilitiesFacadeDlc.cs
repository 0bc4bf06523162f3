/*
 * Exposes the shared IIecplFacade singleton as a loadable DLC that implements the info, target and
 * working-context-scope public facade interfaces. Attach stores the singleton in a field, and each
 * member then passes its argument unchanged to that instance and returns its result. Members may
 * only be called after Attach, since the field stays null until then. Target and offline-scope
 * calls reach the singleton through casts to the narrower target and working-context-scope facade
 * interfaces rather than through IIecplFacade itself.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.Basics.Services;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
	/// <summary>
	/// Defines a convenience class for public process handling across plc language assemblies.
	/// </summary>
	internal class IecplUtilitiesFacadeDlc :
		DlcBase,
		IIecplInfoPublicFacade,
		IIecplTargetPublicFacade,
		IIecplWorkingContextScopePublicFacade
	{
		/// <summary>
		/// Set to IecplUtilitiesFacade.Instance on attach, so every instance of this class shares
		/// the one static facade and keeps no state of its own.
		/// </summary>
		private IIecplFacade m_iecplFacade;

		protected override void Attach()
		{
			// Lets DlcBase finish its own attach work before the facade is assigned.
			base.Attach();

			m_iecplFacade = IecplUtilitiesFacade.Instance;
		}

		#region IIecplFacade Members ************************************************

		/// <see cref="IIecplFacade.GetAbsoluteName(IIECPLObject)"/>
		public string GetAbsoluteName(IIECPLObject iecplObject)
		{
			return m_iecplFacade.GetAbsoluteName(iecplObject);
		}

		public string GetExtendedName(IIECPLObject iecplObject)
		{
			return m_iecplFacade.GetExtendedName(iecplObject);
		}

		/// <see cref="IIecplFacade.GetBusinessLogicBlock(ICoreObject)"/>
		public IBusinessLogicObject GetBusinessLogicBlock(ICoreObject block)
		{
			return m_iecplFacade.GetBusinessLogicBlock(block);
		}

		/// <see cref="IIecplFacade.GetControllerTarget(IBrowsable)"/>
		public ICoreObject GetControllerTarget(IBrowsable browsableObject)
		{
			// Calls through IIecplTargetFacade, so the singleton must implement that interface, or
			// the cast throws InvalidCastException.
			return ((IIecplTargetFacade)m_iecplFacade).GetControllerTarget(browsableObject);
		}

		/// <see cref="IIecplFacade.GetIECPLObject(ICoreObject)"/>
		public IIECPLObject GetIECPLObject(ICoreObject block)
		{
			return m_iecplFacade.GetIECPLObject(block);
		}

		/// <see cref="IIecplFacade.GetTargetInfo(ICoreObject)"/>
		public ITargetInfoContainer GetTargetInfo(ICoreObject blockOrTarget)
		{
			return m_iecplFacade.GetTargetInfo(blockOrTarget);
		}

		/// <see cref="IIecplFacade.IsClassicPLC(ICoreObject)"/>
		public bool IsClassicPLC(ICoreObject block)
		{
			return m_iecplFacade.IsClassicPLC(block);
		}

		/// <see cref="IIecplFacade.IsPlusPLC(ICoreObject)"/>
		public bool IsPlusPLC(ICoreObject block)
		{
			return m_iecplFacade.IsPlusPLC(block);
		}

		/// <see cref="IIecplFacade.IsScopeCardReader(ICoreObject)"/>
		public bool IsScopeCardReader(ICoreObject scopeObject)
		{
			return m_iecplFacade.IsScopeCardReader(scopeObject);
		}

		/// <see cref="IIecplFacade.IsScopeLibrary(ICoreObject)"/>
		public bool IsScopeLibrary(ICoreObject scopeObject)
		{
			return m_iecplFacade.IsScopeLibrary(scopeObject);
		}

		/// <see cref="IIecplFacade.IsScopeLifeList(ICoreObject)"/>
		public bool IsScopeLifeList(ICoreObject scopeObject)
		{
			return m_iecplFacade.IsScopeLifeList(scopeObject);
		}

		/// <see cref="IIecplFacade.IsScopeMemoryCardFile(ICoreObject)"/>
		public bool IsScopeMemoryCardFile(ICoreObject scopeObject)
		{
			return m_iecplFacade.IsScopeMemoryCardFile(scopeObject);
		}

		/// <see cref="IIecplFacade.IsScopeNotOffline(ICoreObject)"/>
		public bool IsScopeNotOffline(ICoreObject scopeObject)
		{
			// Both the ICoreObject and IWorkingContext overloads of IsScopeNotOffline and
			// IsScopeOffline go through this cast to IIecplWorkingContextScopeFacade, with the
			// same cast rule as the target call.
			return ((IIecplWorkingContextScopeFacade)m_iecplFacade).IsScopeNotOffline(scopeObject);
		}

		/// <see cref="IIecplFacade.IsScopeNotOffline(IWorkingContext)"/>
		public bool IsScopeNotOffline(IWorkingContext scopeObject)
		{
			return ((IIecplWorkingContextScopeFacade)m_iecplFacade).IsScopeNotOffline(scopeObject);
		}

		/// <see cref="IIecplFacade.IsScopeOffline(ICoreObject)"/>
		public bool IsScopeOffline(ICoreObject scopeObject)
		{
			return ((IIecplWorkingContextScopeFacade)m_iecplFacade).IsScopeOffline(scopeObject);
		}

		/// <see cref="IIecplFacade.IsScopeOffline(IWorkingContext)"/>
		public bool IsScopeOffline(IWorkingContext scopeObject)
		{
			return ((IIecplWorkingContextScopeFacade)m_iecplFacade).IsScopeOffline(scopeObject);
		}

		/// <see cref="IIecplFacade.IsScopeProject(ICoreObject)"/>
		public bool IsScopeProject(ICoreObject scopeObject)
		{
			return m_iecplFacade.IsScopeProject(scopeObject);
		}

		/// <see cref="IIecplFacade.IsWelratorMemoryCardContext(ICoreObject)"/>
		public bool IsWelratorMemoryCardContext(ICoreObject contextObject)
		{
			// Of the facade's memory card checks, only the welrator one is forwarded here; the
			// micro and generic memory card checks are reachable only on IecplUtilitiesFacade.
			return m_iecplFacade.IsWelratorMemoryCardContext(contextObject);
		}

		#endregion
	}
}
