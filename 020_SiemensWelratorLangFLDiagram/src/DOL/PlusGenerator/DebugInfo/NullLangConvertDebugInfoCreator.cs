/*
 * A debug-info creator that records nothing. The create methods are empty,
 * ContainsLanguageConvertActionForElement is always false, and GetLeafActions returns an empty
 * dictionary. Its only state is the compile unit from the constructor, exposed through the
 * explicit IDebugUnitInformationCreator member.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo;
using System.Collections.Generic;
using System;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
	internal class NullLangConvertDebugInfoCreator : ILanguageConvertDebugInfoCreator, IDebugUnitInformationCreator
	{
		private readonly ICompileUnit m_CompileUnit;

		public NullLangConvertDebugInfoCreator(ICompileUnit compileUnit)
		{
			m_CompileUnit = compileUnit;
		}

		public void CreatePowerrailDebugInfo()
		{
		}

		public void CreateLeafDebugInfo(int elementId, bool negated, IDebugOperand leafValue, IDebugOperand rloOutValueWithNegation)
		{
		}

		public void CreateNonLeafDebugInfo(int elementId, IFLDPartConnection outConnection, IDebugOperand rloOutValueWithNegation)
		{
		}

		public bool ContainsLanguageConvertActionForElement(int elementId)
		{
			return false;
		}

		/// <summary>
		/// Each call builds a new empty dictionary, so a caller that adds entries does not affect
		/// later calls.
		/// </summary>
		public IDictionary<int, Action<IDebugOperand, IDebugOperand>> GetLeafActions()
		{
			return new Dictionary<int, Action<IDebugOperand, IDebugOperand>>();
		}

		ICompileUnit IDebugUnitInformationCreator.CompileUnit => m_CompileUnit;

		/// <summary>
		/// There is nothing to roll back, so Abort does nothing.
		/// </summary>
		void IDebugUnitInformationCreator.Abort()
		{
		}
	}
}
