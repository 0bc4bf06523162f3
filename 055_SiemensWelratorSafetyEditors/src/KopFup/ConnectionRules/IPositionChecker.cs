/*
 * Checks whether an instruction of a given element type can be inserted into a network at a
 * graphic object position, given the allowed ENO gate data types.
 */
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Editors.KopFup.ConnectionRules
{
    internal interface IPositionChecker
    {
        bool CanInsertInstructionToNetworkAtPosition(
          IFLGObject position,
          IFLGElementTypeInfo typeInfo,
          HashSet<GateDataTypeData> allowedEnoGates);
    }
}
