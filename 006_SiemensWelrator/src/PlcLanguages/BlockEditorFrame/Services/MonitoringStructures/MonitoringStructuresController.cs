/*
 * Keeps an IMonitoringStructures instance in step with the current selection: once Attach hooks a
 * selection provider, each DelayedSelectionChanged event passes that provider's PrimarySelection
 * to SetSelection. The controller holds at most one provider at a time. The provider field also
 * serves as the attached flag, so Attach and Detach can be called repeatedly in any order.
 */
using System;

using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.ToolWindows.MonitoringStructures;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.MonitoringStructures
{
	/// <summary>
	/// Controller component for monitoring structures
	/// </summary>
	internal class MonitoringStructuresController
	{
		#region Fields

		readonly IMonitoringStructures m_MonitoringStructures;
		/// <summary>
		/// Null while detached. IsAttached reads this field, so it must be cleared whenever the
		/// event handler is removed.
		/// </summary>
		ISelectionProvider m_SelectionProvider;

		#endregion

        #region Properties

        bool IsAttached
        {
            get
            {
                if (m_SelectionProvider != null)
                {
                    return true;
                }
                return false;
            }
        }
        #endregion

        #region ctor

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="monitoringStructures"></param>
        public MonitoringStructuresController(IMonitoringStructures monitoringStructures)
		{
			if (monitoringStructures == null)
				throw new ArgumentNullException("monitoringStructures");

			m_MonitoringStructures = monitoringStructures;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Attach controller
		/// </summary>
		/// <param name="selectionProvider">selection provider instance</param>
		public void Attach(ISelectionProvider selectionProvider)
		{
			// Re-attaching first unhooks the old provider, so its events stop reaching
			// SetSelection after the switch.
			if (IsAttached)
			{
				Detach();
			}

			m_SelectionProvider = selectionProvider;
			// selectionProvider must be non-null, because it is dereferenced right after it is
			// stored.
			m_SelectionProvider.DelayedSelectionChanged += SelectionProvider_DelayedSelectionChanged;
		}

		/// <summary>
		/// Detach controller
		/// </summary>
		public void Detach()
		{
			// Detach does nothing when no provider is attached, so calling it twice has no further
			// effect.
			if (!IsAttached)
				return;

			m_SelectionProvider.DelayedSelectionChanged -= SelectionProvider_DelayedSelectionChanged;
			m_SelectionProvider = null;
		}

		#endregion

		#region EventHandlers

		void SelectionProvider_DelayedSelectionChanged(object sender, EventArgs e)
		{
			m_MonitoringStructures.SetSelection(m_SelectionProvider.PrimarySelection);
		}

		#endregion
	}
}
