/*
 * Describes one way the compiler may use a macro: the PLC targets, language level, lookup ids,
 * selector, ENO setting, applicable safety-system version ranges, type selectors, compatibility
 * conditions, functional signature and propagations. All values are set once in the constructor
 * and exposed as get-only properties. Set and list arguments are kept by reference, so a caller
 * that still holds them can change their contents.
 */
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Macros
{
	internal class MacroCompilerUsageDescription
	{
		public MacroCompilerUsageDescription(HashSet<PlcType> targets,
			int languageLevel,
			HashSet<MacroLookupIds> lookupIds,
			MacroSelectorIds selector,
			bool enoIsEnabled,
			List<Range<MacroSafetySystemVersion>> applicableSafetySystemVersions,
			IEnumerable<MacroTypeSelector> typeSelectors,
			HashSet<string> compatibilityCondition,
			int functionalSignature,
			Guid functionalSignatureGuid,
			IList<MacroCompilerUsagePropagationDescription> propagations)
		{
			this.Targets = targets;
			this.LanguageLevel = languageLevel;
			this.LookupIds = lookupIds;
			this.Selector = selector;
			this.EnoIsEnabled = enoIsEnabled;
			this.ApplicableSafetySystemVersions = applicableSafetySystemVersions;
			CompatibilityCondition = compatibilityCondition;
			// Type selectors are the only argument copied, into a new list when the object is
			// built; a null sequence makes ToList throw ArgumentNullException.
			TypeSelectors = typeSelectors.ToList();
			FunctionalSignature = functionalSignature;
			FunctionalSignatureGuid = functionalSignatureGuid;
			Propagations = propagations;
		}

		public ISet<PlcType> Targets { get; }
		public int LanguageLevel { get; }
		public ISet<MacroLookupIds> LookupIds { get; }
		public MacroSelectorIds Selector { get; }
		public bool EnoIsEnabled { get; }
		public List<Range<MacroSafetySystemVersion>> ApplicableSafetySystemVersions { get; }
		public ICollection<MacroTypeSelector> TypeSelectors { get; }
		public ISet<string> CompatibilityCondition { get; }
		public int FunctionalSignature { get; }
		public Guid FunctionalSignatureGuid { get; }
		public IList<MacroCompilerUsagePropagationDescription> Propagations { get; }
	}
}
