/*
 * Maps each parameter position of an old instruction interface to the position of the same-named
 * parameter in a new one. The parameter lists come either from expanding each callee with its own
 * template type and cardinality values, or directly from given generic interfaces. Both
 * constructors build two name-to-index maps of the new parameters once, so Map is at most two
 * dictionary lookups: exact name first, then the invariant lower-cased name.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.CallUpdate
{
	public class InstructionParameterMapper : IParameterMapper
	{
		private readonly ILibraryParameterInfo[] m_OldParameters;

		private readonly ILibraryParameterInfo[] m_NewParameters;

		private IDictionary<string, int> m_CaseSensitiveNameIndexMapOfNewParameter;

		private IDictionary<string, int> m_CaseInsensitiveNameIndexMapOfNewParameter;

		public InstructionParameterMapper(IInstructionInternal oldCallee, TemplateParameterNamesAndValues oldTemplateInfos, IInstructionInternal newCallee, TemplateParameterNamesAndValues newTemplateInfos)
		{
			if (oldCallee == null)
			{
				throw new ArgumentNullException("oldCallee");
			}
			if (newCallee == null)
			{
				throw new ArgumentNullException("newCallee");
			}
			if (oldTemplateInfos == null)
			{
				throw new ArgumentNullException("oldTemplateInfos");
			}
			if (newTemplateInfos == null)
			{
				throw new ArgumentNullException("newTemplateInfos");
			}
			// Each side is expanded with its own template names and values, so the old and new
			// lists can differ in length and order.
			this.m_OldParameters = oldCallee.GetLibraryParameterInfosAfterExpand(oldTemplateInfos.TypeNames, oldTemplateInfos.TypeValues, oldTemplateInfos.CardinalityNames, oldTemplateInfos.CardinalityValues);
			this.m_NewParameters = newCallee.GetLibraryParameterInfosAfterExpand(newTemplateInfos.TypeNames, newTemplateInfos.TypeValues, newTemplateInfos.CardinalityNames, newTemplateInfos.CardinalityValues);
			this.CreateNameMappingForNewParameters();
		}

		public InstructionParameterMapper(ILibraryParameterInfo[] oldGenericInterface, ILibraryParameterInfo[] newGenericInterface)
		{
			if (oldGenericInterface == null)
			{
				throw new ArgumentNullException("oldGenericInterface");
			}
			if (newGenericInterface == null)
			{
				throw new ArgumentNullException("newGenericInterface");
			}
			this.m_OldParameters = oldGenericInterface;
			this.m_NewParameters = newGenericInterface;
			this.CreateNameMappingForNewParameters();
		}

		private void CreateNameMappingForNewParameters()
		{
			// Dictionary.Add throws ArgumentException on a duplicate key, so two new parameters
			// with the same name, or with names differing only in case for the lower-cased map,
			// make construction fail.
			this.m_CaseSensitiveNameIndexMapOfNewParameter = new Dictionary<string, int>(this.m_NewParameters.Length);
			this.m_CaseInsensitiveNameIndexMapOfNewParameter = new Dictionary<string, int>(this.m_NewParameters.Length);
			for (int i = 0; i < this.m_NewParameters.Length; i++)
			{
				// Keys are lowered with the invariant culture; for example "Enable" and "ENABLE"
				// both become "enable".
				this.m_CaseInsensitiveNameIndexMapOfNewParameter.Add(this.m_NewParameters[i].Name.ToLowerInvariant(), i);
				this.m_CaseSensitiveNameIndexMapOfNewParameter.Add(this.m_NewParameters[i].Name, i);
			}
		}

		public IEnumerable<ILibraryParameterInfo> OldParameters
		{
			get
			{
				return this.m_OldParameters;
			}
		}

		public IEnumerable<ILibraryParameterInfo> NewParameters
		{
			get
			{
				return this.m_NewParameters;
			}
		}

		public int Map(int oldParameterPosition, out GetNewParaNumMatchType matchType)
		{
			if (oldParameterPosition < 0 || this.m_OldParameters == null || oldParameterPosition >= this.m_OldParameters.Length)
			{
				matchType = GetNewParaNumMatchType.Error;
				return -1;
			}
			// Name is assumed up front and is overwritten only when both lookups fail.
			matchType = GetNewParaNumMatchType.Name;
			string name = this.m_OldParameters[oldParameterPosition].Name;
			int result;
			// The case-insensitive map is consulted only when the exact name is absent; for
			// example old "IN1" finds new "in1" there and is still reported as a Name match.
			if (!this.m_CaseSensitiveNameIndexMapOfNewParameter.TryGetValue(name, out result) && !this.m_CaseInsensitiveNameIndexMapOfNewParameter.TryGetValue(name.ToLowerInvariant(), out result))
			{
				// Undef with -1 marks an old parameter that has no counterpart in the new
				// interface, as distinct from Error for a position out of range.
				matchType = GetNewParaNumMatchType.Undef;
				result = -1;
			}
			return result;
		}
	}
}
