/*
 * Rejects EN and ENO wiring around a gate in failsafe graphic code, returning at most one message
 * per operand. Validate tries five checks in order, and the first match wins. The first two reject
 * the operand's own pin when it is EN or ENO. The third rejects a gate whose EN input is fed from
 * a box that has inputs. The fourth rejects a gate whose ENO output drives an EN pin. The fifth
 * rejects a first input connected to an ENO that AllowedEnoGates does not permit. The EN checks
 * produce the EN key, and the others produce the ENO key, each with a gate name.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Editors.KopFup.Constants;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using System.Collections.Generic;
using System.Linq;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    /// <summary>
    /// Check if the operand is an allowed EN or ENO operand.
    /// </summary>
    internal class SyntaxCheckRuleEnEnoRestriction : SyntaxCheckRuleBase
    {
        private ICheckOperand CheckOperand { get; }

        /// <summary>
        /// Passed straight to FailsafeIdentifier.IsUnallowedEno in the last check. Its contents
        /// decide which ENO sources are accepted.
        /// </summary>
        private HashSet<GateDataTypeData> AllowedEnoGates { get; }

        public SyntaxCheckRuleEnEnoRestriction(ICheckOperand checkOperand,
            IFeedbackContext feedbackContext, HashSet<GateDataTypeData> allowedEnoGates) : base(feedbackContext)
        {
            CheckOperand = checkOperand;
            AllowedEnoGates = allowedEnoGates;
        }

        public override SyntaxCheckRuleResult Validate()
        {
            var result = new SyntaxCheckRuleResult();
            // The operand's own pin is rejected outright if it is EN or ENO, before any of the
            // gate's other pins are examined.
            if (FailsafeIdentifier.IsEN(CheckOperand.Operand.Pin.FormalName))
            {
                result.MessageCell = GenerateMessage("S7FCO_ERR_EN_INPUT_NOT_ALLOWED", CheckOperand.Operand.OwningGate.GateName);
                return result;
            }

            if (FailsafeIdentifier.IsENO(CheckOperand.Operand.Pin.FormalName))
            {
                result.MessageCell = GenerateMessage("S7FCO_ERR_ENO_OUTPUT_NOT_ALLOWED", CheckOperand.Operand.OwningGate.GateName);
                return result;
            }

            if (IsEnInputBound())
            {
                result.MessageCell = GenerateMessage("S7FCO_ERR_EN_INPUT_NOT_ALLOWED", CheckOperand.Operand.OwningGate.GateName);
                return result;
            }

            if (IsEnoOutputBound())
            {
                result.MessageCell = GenerateMessage("S7FCO_ERR_ENO_OUTPUT_NOT_ALLOWED", CheckOperand.Operand.OwningGate.GateName);
                return result;
            }

            string connectionGateName;
            if (BoundToUnallowedEnoOutput(out connectionGateName))
            {
                // Uses the connected gate's name when it has one. An empty name, from a connection
                // without an owner, falls back to the operand's own gate.
                result.MessageCell = GenerateMessage("S7FCO_ERR_ENO_OUTPUT_NOT_ALLOWED", string.IsNullOrEmpty(connectionGateName) ? CheckOperand.Operand.OwningGate.GateName : connectionGateName);
                return result;
            }

            return result;
        }

        private bool IsEnInputBound()
        {
            // A gate with no outputs is treated as having no bound EN, so
            // CheckForEmptyBoxConnection is reached only for gates with outputs.
            if (!TryGetOwningGate(out IFLGElement owningGate))
            {
                return false;
            }

            if (CheckForEmptyBoxConnection())
            {
                return true;
            }

            return false;
        }

        private bool IsEnoOutputBound()
        {
            if (!TryGetOwningGate(out IFLGElement owningGate))
            {
                return false;
            }

            // Finds the first output whose formal name is ENO. With no such pin, or an unconnected
            // one, the null-conditional yields false.
            var enoPin = owningGate.Outputs.FirstOrDefault(output =>
                output.FormalName != null && FailsafeIdentifier.IsENO(output.FormalName));
            // True only for an ENO that feeds a pin whose formal name is EN.
            return enoPin?.Connection != null && FailsafeIdentifier.IsEN(enoPin.Connection.FormalName);
        }

        private bool TryGetOwningGate(out IFLGElement owningGate)
        {
            owningGate = null;
            if (CheckOperand.Operand == null)
            {
                return false;
            }

            owningGate = CheckOperand.Operand.OwningGate;
            // A gate with zero outputs counts as missing, so both bound checks return false for
            // it.
            return owningGate != null && owningGate.Outputs.Length > 0;
        }

        private bool CheckForEmptyBoxConnection()
        {
            // Reads Operand.OwningGate without a null test and relies on TryGetOwningGate having
            // confirmed both are non-null. Only the first input whose formal name is EN is
            // considered.
            var enPin = CheckOperand.Operand.OwningGate.Inputs.FirstOrDefault(input =>
                input.FormalName != null && FailsafeIdentifier.IsEN(input.FormalName));
            // The EN pin counts as bound only when it is connected to a pin whose owning element
            // has at least one input. An EN fed from a source with no inputs passes.
            return enPin != null && enPin.IsConnected && enPin.Connection != null &&
                   enPin.Connection.Owner.Inputs.Length != 0;
        }

        private bool BoundToUnallowedEnoOutput(out string gateName)
        {
            gateName = string.Empty;
            if (IsOperandMissingInputs())
            {
                return false;
            }

            // Takes input 0 as the EN pin by position, unlike CheckForEmptyBoxConnection, which
            // searches by formal name.
            var enPin = CheckOperand.Operand.OwningGate.Inputs[0];
            if (enPin.Connection == null)
            {
                return false;
            }

            // Falls back to an empty name when the connection has no owner. Validate then reports
            // the operand's own gate instead.
            gateName = enPin.Connection.Owner?.GateName ?? string.Empty;
            return FailsafeIdentifier.IsUnallowedEno(enPin.Connection, AllowedEnoGates);
        }

        private bool IsOperandMissingInputs()
        {
            // Guards the positional Inputs[0] read in BoundToUnallowedEnoOutput against a null
            // operand, a null gate and an empty input list.
            return CheckOperand.Operand == null || CheckOperand.Operand.OwningGate == null
                                                || CheckOperand.Operand.OwningGate.Inputs.Length == 0;
        }
    }
}
