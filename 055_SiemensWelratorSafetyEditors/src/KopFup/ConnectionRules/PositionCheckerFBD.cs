/*
 * FBD rule for placing an instruction. A position that is not a pin, or a pin in a network with no
 * elements, accepts any instruction. Otherwise the pin must pass the EN/ENO connection check and
 * the instruction type must pass the content check from PositionChecker.
 */
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Safety.Editors.KopFup.ConnectionRules
{
    internal class PositionCheckerFBD : PositionChecker
    {
        public PositionCheckerFBD()
        {
            Language = ProgrammingLanguage.FBD;
        }

        public override bool CanInsertInstructionToNetworkAtPosition(IFLGObject positionObject, IFLGElementTypeInfo typeInfo, HashSet<GateDataTypeData> allowedEnoGates)
        {
            bool canInsert = true;

            IFLGPin position = positionObject as IFLGPin;
            if (position != null && !IsEmptyFBDNetwork(positionObject.SubNetwork))
            {
                // The && short-circuits, so the instruction type is checked only when the pin
                // check passes.
                canInsert = CanBeConnectedToNetworkWithContent(position, allowedEnoGates) && CanBeInsertedIntoNetworkWithContent(typeInfo);
            }

            return canInsert;
        }

        /// <summary>
        /// An FBD network counts as empty only when its component has zero elements.
        /// </summary>
        private bool IsEmptyFBDNetwork(IFLGSubNetwork subNetwork)
        {
            return subNetwork.Component.GetElements().Length == 0;
        }
    }
}
