using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.STLClassicDIMap
{
    /// <summary>
    /// The STL debug-info mapping of the classic V12.0 targets: status targets by operator and operand range. The
    /// table itself is not in the tree, so the mapping holds no entry: a statement without one gets no watch point,
    /// as its caller handles.
    /// </summary>
    internal static class FactoryV12_0
    {
        internal static IDIMappingV12_0 GetDIMapping()
        {
            return new DIMappingV12_0();
        }

        private sealed class DIMappingV12_0 : IDIMappingV12_0
        {
            private readonly Dictionary<DIMappingKeyV12_0, IOperatorDIV12_0> m_Entries = new Dictionary<DIMappingKeyV12_0, IOperatorDIV12_0>();

            public bool TryGetValue(AwlOperator awlOperator, OperandRange range, out IOperatorDIV12_0 operatorDI)
            {
                return m_Entries.TryGetValue(new DIMappingKeyV12_0(awlOperator, range), out operatorDI);
            }
        }
    }
}
