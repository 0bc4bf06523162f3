/*
 * Creates a diagnostic grid for the host control named "PnDxDiagnosticGrid" and enables or
 * disables it as the submodule's "IsSessionReadOnly" attribute changes. OnInitializeControl
 * registers the attribute handler, rebuilds the grid through Initialize and adds it to the host.
 * Dispose releases the grid and drops the submodule reference.
 */
using System;
using System.Windows.Forms;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas
{
	internal class PnDxDiagnosticController : IDisposable
	{
		private bool m_IsInitialised;

		private PnDxDiagnosticGrid m_Grid;

		private IConfigBase m_InterfaceSubmodule;

		private IPropertyViewControlWrapper m_PvcWrapper;

		public PnDxDiagnosticGrid Grid
		{
			get
			{
				return m_Grid;
			}
		}

		public PnDxDiagnosticController(IConfigBase interfaceSubmodule, IPropertyViewControlWrapper pvcWrapper)
		{
			m_InterfaceSubmodule = interfaceSubmodule;
			m_PvcWrapper = pvcWrapper;
		}

		public void OnInitializeControl(Control control)
		{
			if (control == null || !control.Name.Equals("PnDxDiagnosticGrid"))
			{
				return;
			}
			// The flag keeps the attribute handler from being registered again when the host
			// control is initialized more than once.
			if (!m_IsInitialised)
			{
				m_IsInitialised = true;
				m_InterfaceSubmodule.Events.RegisterAttributeChanged("IsSessionReadOnly", OnIsSessionReadOnlyChanged);
			}
			Initialize();
			control.Controls.Add(m_Grid.Grid);
		}

		public void Initialize()
		{
			// Any earlier grid is disposed before its replacement is built.
			if (m_Grid != null)
			{
				m_Grid.Dispose();
			}
			m_Grid = new PnDxDiagnosticGrid(m_InterfaceSubmodule, m_PvcWrapper);
			m_Grid.Initialize();
		}

		public void Dispose()
		{
			Dispose(disposing: true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (m_Grid != null)
				{
					m_Grid.Dispose();
					m_Grid = null;
				}
				m_InterfaceSubmodule = null;
			}
		}

		private void OnIsSessionReadOnlyChanged(object sender, ConfigObjectEventArgs e)
		{
			if (e.Attribute == "IsSessionReadOnly")
			{
				// The result is null when the submodule reference is gone or the attribute has no
				// value, and the grid is then left as it is.
				bool? anyAttribute = m_InterfaceSubmodule?.AttributeAccess.GetAnyAttribute<bool>("IsSessionReadOnly");
				if (anyAttribute.HasValue && m_Grid?.Grid != null)
				{
					// A read-only session (true) disables the grid, and false enables it.
					m_Grid.Grid.Enabled = !anyAttribute.Value;
				}
			}
		}
	}
}
