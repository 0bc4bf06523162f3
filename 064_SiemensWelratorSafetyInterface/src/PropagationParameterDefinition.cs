/*
 * Builds a predicate over propagation parameters that requires the given parameter type and, when
 * hasValue is supplied, that value presence equals it; a null hasValue leaves presence unchecked.
 */
using IPropagationParameter = global::Siemens.Welrator.Safety.Interface.Trees.Coded.IPropagationParameter;
using PropagationParameterType = global::Siemens.Welrator.Safety.Interface.Trees.Coded.PropagationParameterType;
namespace Siemens.Welrator.Safety.Interface
{
    internal class PropagationParameterDefinition : InstructionParameterDefinitionBase<IPropagationParameter>
    {
        public PropagationParameterDefinition(PropagationParameterType propagationParameterType, bool? hasValue = null)
        {
            Matches.Add(t => t.PropagationParameterType == propagationParameterType);

            if (hasValue.HasValue)
            {
                Matches.Add(t => t.HasValue == hasValue.GetValueOrDefault());
            }
        }
    }
}
