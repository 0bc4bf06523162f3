/*
 * Reads and writes the private compiler selector stored in the instruction usage identified by a
 * network id and a unique id. Reads fall back to the default selector string when the usage is
 * missing or holds none; writes check read-only mode first, skip empty and default values and
 * otherwise update the usage and then store all usages on the ident.
 */
using Siemens.Welrator.Lang.IdentManager.DOL.IdentBl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using System;

namespace Siemens.Welrator.Lang.IdentManager.DOL.IdentBl
{
	/// <summary>
	/// Class that allows the getting and setting of the <see cref="IInstructionUsage" />
	/// related privateCompilerSelector (for IECPL instructions)
	/// </summary>
	public class PrivateCompilerSelector : IPrivateCompilerSelector
	{
		private readonly int m_UId;
		private readonly int m_NetId;
		private readonly IInstructionUsages m_InstructionUsages;
		private readonly Action m_CheckForReadOnlyMode;

		/// <summary>
		/// Initializes a new instance of <see cref="PrivateCompilerSelector"/>.
		/// </summary>
		/// <param name="initContainer">Contains all the initial values this class needs.</param>
		internal PrivateCompilerSelector(InstructionUsageInitContainer initContainer)
		{
			m_NetId = initContainer.NetId;
			m_UId = initContainer.UId;
			m_InstructionUsages = initContainer.InstructionUsages;
			m_CheckForReadOnlyMode = initContainer.CheckForReadOnlyMode;
		}

		
		/// <inheritdoc />
		public string GetPrivateCompilerSelector()
		{
			InstructionUsageValue instructionUsageValue;
			// A missing usage and an empty stored selector end up alike and both return the
			// default.
			string privateCompilerSelector = null;
			if (m_InstructionUsages.TryGetInstructionUsageValue(m_NetId, m_UId,
				out instructionUsageValue))
			{
				privateCompilerSelector = instructionUsageValue.PrivateCompilerSelector;
			}
			// A copy of the stored string is returned, not the stored instance.
			return string.IsNullOrEmpty(privateCompilerSelector) ? "Siemens.Welrator.IECPL" : string.Copy(privateCompilerSelector);
		}


		/// <inheritdoc />
		public void SetPrivateCompilerSelector(string privateCompilerSelector)
		{
			// Runs before any other check, so a write in read-only mode is rejected even for a
			// value that would be skipped.
			m_CheckForReadOnlyMode();
			// Empty values and the default selector, compared ignoring case, are not stored, since
			// a read returns the default for an unset usage anyway.
			if (string.IsNullOrEmpty(privateCompilerSelector)
				|| IsStandardIecplCompiler(privateCompilerSelector))
			{
				return;
			}
			// The usages are stored on the ident only after the new value has been set.
			m_InstructionUsages.SetUsageValue(m_NetId, m_UId, privateCompilerSelector);
			m_InstructionUsages.StoreUsagesOnIdent();
		}

		private static bool IsStandardIecplCompiler(string privateCompilerSelector)
		{
			return string.Equals(privateCompilerSelector, "Siemens.Welrator.IECPL", StringComparison.InvariantCultureIgnoreCase);
		}
	}
}
