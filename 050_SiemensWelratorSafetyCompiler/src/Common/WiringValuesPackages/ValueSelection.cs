/*
 * Resolves a value-DB member in two steps: the target name picks a factory that builds a
 * ValueSelectorBase for the supply, and the target's member name is then looked up in that
 * selector's scalar or array table.
 */
namespace Siemens.Welrator.Safety.Compiler.Common.WiringValuesPackages
{
	using Siemens.Welrator.Safety.Compiler.Interfaces.Compiler.BlockSupply;
	using Siemens.Welrator.Safety.Interface.Compiler.BlockSupply;
	using Siemens.Welrator.Safety.Interface.KnowHow;
	using System;
	using System.Collections.Generic;

    internal class ValueSelection : IValueSelection
    {
        private readonly Dictionary<string, Func<ValueDbMemberSupply, ValueSelectorBase>> m_TargetSelectors;

        public ValueSelection(Dictionary<string, Func<ValueDbMemberSupply, ValueSelectorBase>> valueSelectionDictionary)
        {
            // Keeps the caller's dictionary itself, so later changes to it affect lookups.
            this.m_TargetSelectors = valueSelectionDictionary;
        }

        public long GetValue(ValueDbMemberSupply memberSupply)
        {
            if (memberSupply == null)
            {
                throw new ArgumentNullException(nameof(memberSupply));
            }

            var target = memberSupply.Source.Target;
            // An unregistered target name throws KeyNotFoundException from the indexer; the
            // factory runs on every call, with the whole supply as input.
            var valueSelector = this.m_TargetSelectors[target.Name].Invoke(memberSupply);
            return valueSelector.GetValue(target.MemberName);
        }

        public Int64[] GetArrayValues(ValueDbMemberSupply memberSupply)
        {
            if (memberSupply == null)
            {
                throw new ArgumentNullException(nameof(memberSupply));
            }

            var target = memberSupply.Source.Target;
            var valueSelector = m_TargetSelectors[target.Name].Invoke(memberSupply);
            return valueSelector.GetArrayValues(target.MemberName);
        }
    }
}
