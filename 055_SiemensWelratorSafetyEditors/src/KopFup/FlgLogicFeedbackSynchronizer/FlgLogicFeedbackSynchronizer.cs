using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.KnowHow;

namespace Siemens.Welrator.Safety.Editors.KopFup.FlgLogicFeedbackSynchronizer
{
	/// <summary>
	/// This class is used to gather information about how all the fllogics are updated, so that at the proper time
	/// fllogics using the same ident may be updated at the same time
	/// e.g. 
	///   ModuleInfo.Pfd = true;
	///   ModuleInfo.PfdX = true;
	/// This class should then gather these information for a given target (so that it is the module editor for instance)
	/// and retain it to later query if another part of the code will update ModuleInfo.PfdX; in that case, the update of the current Fllogic
	/// should be then omitted, as the other part will take care of it
	/// </summary>
	internal class FlgLogicFeedbackSynchronizer : IDisposable
	{
		private ModuleInfoLogicContainer? m_ModuleInfoLogicContainer;
		private readonly ICoreObject? m_ControllerTarget;
		private readonly IFailsafeKnowHowFactory m_KnowHowFactory;

		private ModuleInfoLogicContainer ModuleInfoLogicContainer
		{
			// The container is created on first use, and again after Dispose has cleared it.
			get { return m_ModuleInfoLogicContainer ??= new ModuleInfoLogicContainer(m_KnowHowFactory); }
		}

		/// <summary>
		/// There is one shared synchronizer per controller, and it lives until that instance is
		/// disposed; the dictionary is static and has no locking.
		/// </summary>
		private static readonly Dictionary<ICoreObject, FlgLogicFeedbackSynchronizer> s_SynchronizerInstances = new Dictionary<ICoreObject, FlgLogicFeedbackSynchronizer>();

		private FlgLogicFeedbackSynchronizer(IFailsafeKnowHowFactory knowHowFactory, ICoreObject controllerTarget)
		{
			m_KnowHowFactory = knowHowFactory;
			m_ControllerTarget = controllerTarget;
		}

		/// <summary>
		/// This should be the main entry-point to obtain a FlgLogicFeedbackSynchronizer instance
		/// </summary>
		public static FlgLogicFeedbackSynchronizer? GetInstance(IFailsafeKnowHowFactory knowHowFactory, ICoreObject? controllerTarget)
		{
			// A null controller never creates an instance and always returns null.
			if (controllerTarget != null && !s_SynchronizerInstances.ContainsKey(controllerTarget))
			{
				s_SynchronizerInstances.Add(controllerTarget, new FlgLogicFeedbackSynchronizer(knowHowFactory, controllerTarget));
			}

			if (controllerTarget != null && s_SynchronizerInstances.ContainsKey(controllerTarget))
			{
				return s_SynchronizerInstances[controllerTarget];
			}

			return null;
		}

		/// <summary>
		/// Gather information about ModuleInfo updates by the logics
		/// </summary>
		/// <param name="analyzedIdent">the analysed ast-ident for a logic</param>
		/// <param name="controllerTarget">controller target to which analyzedIdent is relevant</param>
		/// <param name="logic">the actual logic for which analyzedIdent is relevant (to be removed when the logic is disposed)</param>
		public void UpdateModuleInfoUpdateLogics(IIdentWrapper analyzedIdent, ICoreObject? controllerTarget, IFLGLogic logic)
		{
			ModuleInfoLogicContainer.AddIdent(analyzedIdent, controllerTarget, logic);
		}

		#region IDisposable Support

		void IDisposable.Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_ModuleInfoLogicContainer != null)
				{
					((IDisposable)m_ModuleInfoLogicContainer).Dispose();
					m_ModuleInfoLogicContainer = null;
				}
				// Disposing removes this controller's entry, so the next GetInstance call for it
				// builds a fresh synchronizer.
				s_SynchronizerInstances.Remove(m_ControllerTarget!);
			}
		}

		#endregion
	}
}
