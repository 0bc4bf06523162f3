using System;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Lang.Common.TextsToolWindowTextProviders.Commands
{
	/// <summary>
	/// Command target for the select combo box filter program listener.
	/// </summary>
	internal class CommandSelectComboBoxFilters : CommandSelectProDiagFiltersTargetBase, IDlc
	{
		/// <summary>
		/// Working context of the command.
		/// </summary>
		private IWorkingContext m_WorkingContext = null;

		/// <summary>
		/// Gets the command target of the BlockLogic command.
		/// </summary>
		/// <value>
		/// The command target of the BlockLogic command.
		/// </value>
		private ICommandTarget BlocklogicCommandTarget
		{
			get
			{
				// The target and both flags are static, so the load result is shared by all
				// instances and a successful load happens once per process.
				if (m_BlocklogicCommandTarget == null)
				{
					m_BlocklogicCommandTarget = this.m_WorkingContext.DlcManager.Load("Siemens.Simatic.PlcLanguages.BlockLogic.TextsToolWindowTextProviders.Commands.CommandSelectComboBoxFilters") as ICommandTarget;
					// A null result means the BlockLogic module is unavailable; it is recorded as
					// checked so the availability branch below stays consistent.
					if (m_BlocklogicCommandTarget == null)
					{
						m_Blocklogic_Available = false;
					}
					else
					{
						m_Blocklogic_Available = true;
					}
					m_Blocklogic_Availability_checked = true;
				}
				return m_BlocklogicCommandTarget;
			}
		}

		/// <summary>
		/// Variable to store the DLC load result of BlockLogic.
		/// </summary>
		private static ICommandTarget m_BlocklogicCommandTarget = null;

		/// <summary>
		/// Indicates whether the BlockLogic DLC is available.
		/// </summary>
		private static bool m_Blocklogic_Available = false;

		/// <summary>
		/// Indicates whether availability was checked for BlockLogic DLC.
		/// </summary>
		private static bool m_Blocklogic_Availability_checked = false;

		/// <inheritdoc />
		public override bool UpdateCommandUI(ICommand command, ICommandUIUpdate updateUI)
		{
			if (updateUI == null)
			{
				throw new ArgumentNullException("updateUI");
			}

			#region select combo box filters
			if (command.CommandID == "Common.Interfaces.ComboBoxSelectionTexts")
			{
				// Reading BlocklogicCommandTarget here performs the load and sets the flags as a
				// side effect.
				if (!m_Blocklogic_Availability_checked)
				{
					if (BlocklogicCommandTarget == null)
					{
						m_Blocklogic_Available = false;
					}
					else
					{
						m_Blocklogic_Available = true;
					}
					m_Blocklogic_Availability_checked = true;
				}
				// Only when the module loaded is the UI update delegated; otherwise the method
				// returns true without touching updateUI.
				if (m_Blocklogic_Availability_checked && m_Blocklogic_Available)
				{
					return BlocklogicCommandTarget.UpdateCommandUI(command, updateUI);
				}
			}
			#endregion

			return true;
		}
		/// <inheritdoc />
		public override CommandResult Execute(ICommand command)
		{
			#region select combo box filters
			// Execution does nothing and always reports success, whatever the command.
			return new CommandResult(CommandReturnCodes.Ok);
			#endregion
		}
		/// <inheritdoc />
		public override bool IsResponsible(ICommand command)
		{
			if (command == null)
			{
				return false;
			}

			#region select combo box filters
			// Only these two command ids are claimed; a null command is rejected before them.
			if (command.CommandID == "IECPL.BlockLogic.SelectComboBoxFilters")
			{
				return true;
			}
			if (command.CommandID == "IECPL.BlockLogic.GetAllPlcComboBoxSelectionTextsAdapter")
			{
				return true;
			}
			#endregion

			return false;
		}

		/// <inheritdoc/>
		public bool Attach(IWorkingContext workingContext)
		{
			// Unlike the text provider, a null context is accepted here and only fails later, when
			// the lazy load dereferences it.
			m_WorkingContext = workingContext;
			return true;
		}
		public void PostAttach()
		{
			// nothing..
		}
		public void PreDetach()
		{
			// nothing..
		}
		public void Detach()
		{
			// nothing..
		}
		public IDlc Clone(IWorkingContext workingContext)
		{
			throw new NotSupportedException();
		}
		/// <summary>
		/// These auto-properties are never assigned, so they hold their defaults: null for the
		/// references and the default enum value.
		/// </summary>
		public PreDetachResults CanUnload { get; }
		public string ClassName { get; }

		public IWorkingContext WorkingContext { get; }
	}
}
