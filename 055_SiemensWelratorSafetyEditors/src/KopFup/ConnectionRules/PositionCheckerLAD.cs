/*
 * LAD rule for placing an instruction. An empty network, or an unconnected pin on an unnamed
 * element with no inputs, accepts any instruction. Otherwise the instruction type must pass the
 * content check. Only when the network already holds a gate with both EN and ENO must a pin
 * position also pass the EN/ENO connection check. A network with at most one element counts as
 * empty when it has no start element, or its start element has exactly one output.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Interface.CodeGeneration;

namespace Siemens.Welrator.Safety.Editors.KopFup.ConnectionRules
{
    internal class PositionCheckerLAD : PositionChecker
    {
        public PositionCheckerLAD()
        {
            Language = ProgrammingLanguage.LAD;
        }

        public override bool CanInsertInstructionToNetworkAtPosition(IFLGObject positionObject, IFLGElementTypeInfo typeInfo, HashSet<GateDataTypeData> allowedEnoGates)
        {
            bool canInsert = true;

            if (!IsEmptyLADNetwork(positionObject.SubNetwork) && !IsBranchWireAtLeftSideOfNetwork(positionObject))
            {
                // The type check applies to every position, pin or not.
                canInsert = CanBeInsertedIntoNetworkWithContent(typeInfo);

                // In a network with no EN/ENO gate, only the instruction type matters.
                if (canInsert && HasNetworkEnEnoTypes(positionObject.SubNetwork))
                {
                    IFLGPin position = positionObject as IFLGPin;
                    if (position != null)
                    {
                        canInsert = CanBeConnectedToNetworkWithContent(position, allowedEnoGates);
                    }
                }
            }

            return canInsert;
        }

        private bool HasNetworkEnEnoTypes(IFLGSubNetwork subNetwork)
        {
            bool hasNetworkEnEnoTypes = false;

            foreach (IFLGElement elementToCheck in subNetwork.Component.GetElements())
            {
                if (IsEnEnoType(elementToCheck))
                {
                    hasNetworkEnEnoTypes = true;
                    break;
                }
            }

            return hasNetworkEnEnoTypes;
        }

        private bool IsEnEnoType(IFLGElement elementToCheck)
        {
            IFLGPin enPin = null;
            IFLGPin enoPin = null;

            if (elementToCheck.BaseTypeId == BaseType.Gate)
            {
                // EN must be the first input, carrying the EN specifier and the formal name EN in
                // any letter case.
                if (elementToCheck.Inputs.Length >= 1 && elementToCheck.Inputs[0].Specifier == PinSpecifiers.DirectSpecifier_EN && elementToCheck.Inputs[0].FormalName.Equals("EN", StringComparison.OrdinalIgnoreCase))
                {
                    enPin = elementToCheck.Inputs[0];
                }

                // For FBD the ENO is taken as the last output, otherwise as the first. This
                // constructor sets Language to LAD, so index 0 is used here. Example: outputs
                // [ENO, OUT] pass at index 0.
                int outputIndex = 0;
                if (Language == ProgrammingLanguage.FBD && elementToCheck.Outputs.Length > 0)
                {
                    outputIndex = elementToCheck.Outputs.Length - 1;
                }
                if (elementToCheck.Outputs.Length >= 1 && elementToCheck.Outputs[outputIndex].Specifier == PinSpecifiers.DirectSpecifier_ENO && elementToCheck.Outputs[outputIndex].FormalName.Equals("ENO", StringComparison.OrdinalIgnoreCase))
                {
                    enoPin = elementToCheck.Outputs[outputIndex];
                }
            }
            // Both pins are required; a gate with EN but no ENO does not count.
            return (enPin != null && enoPin != null);
        }

        /// <summary>
        /// The network is empty when it has no content (a start element)
        /// </summary>
        private bool IsEmptyLADNetwork(IFLGSubNetwork subNetwork)
        {
            bool isEmpty = false;

            // With two or more elements the network is never empty. With fewer, a start element
            // with two outputs makes it non-empty, while no start element makes it empty.
            if (subNetwork.Component.GetElements().Length <= 1)
            {
                if (subNetwork.StartElement != null)
                {
                    if (subNetwork.StartElement.Outputs.Length == 1)
                    {
                        isEmpty = true;
                    }
                }
                else
                {
                    isEmpty = true;
                }
            }

            return isEmpty;
        }

        private bool IsBranchWireAtLeftSideOfNetwork(IFLGObject insertionPosition)
        {
            IFLGPin position = insertionPosition as IFLGPin;
            if (position != null)
            {
                // A connected pin is never taken as the left-side branch wire.
                if (position.IsConnected)
                {
                    return false;
                }

                IFLGElement owner = position.Owner;
                // An owner with a null or empty gate name and no inputs is taken as the branch
                // wire at the left edge of the network.
                if (String.IsNullOrEmpty(owner.GateName) && owner.Inputs.Length == 0)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
