/*
 * Validates the data block wired to a pin that FailsafeIdentifier.IsSEND_DBOrRCV_DB matches, on a
 * gate that IsSENDS7orRCVS7 matches. Validate first skips any operand that is not such a pin, is
 * not of the OB_DB ident kind, or has no static members. It then runs four checks in a fixed order
 * and returns the first failing result. The block must be a fail-safe, non-instance data block;
 * the leading BOOL members must number at most 128 and be a multiple of 16; every static member
 * type must appear in the rank table; and the ranks must not decrease.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Editors.KopFup.Constants;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Base;
using Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules.Result;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.Common.Instructions;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;

namespace Siemens.Welrator.Safety.Editors.KopFup.SyntaxCheck.Rules
{
    [ConsistencyRule(ConsistencyRuleId.FCommunicationDb, CheckLevel.Basic)]
    internal class SyntaxCheckRuleFCommunicationDb : SyntaxCheckRuleBase
    {
        /// <summary>
        /// Rank for each allowed static member type. It serves two purposes: a type missing from
        /// the table gets -1 in GetOperandTypeOrder and is reported as not allowed, and the rank
        /// sets the declaration order (1 first, then 16, then 32). Types with equal ranks may be
        /// mixed freely, so a WORD declared after an INT passes.
        /// </summary>
        private static readonly IDictionary<TypeClass, int> OperandTypeToOrderMapper = new Dictionary<TypeClass, int>
        {
            {TypeClass.BOOL, 1},
            {TypeClass.WORD, 16},
            {TypeClass.INT, 16},
            {TypeClass.DWORD, 32},
            {TypeClass.DINT, 32},
            {TypeClass.TIME, 32}
        };

        private IIdentWrapper IdentWrapper { get; }

        private IFLGPin FlgPin { get; }

        private string GateName { get; }

        /// <summary>
        /// The pin and its owning gate name are read at construction without null checks, so the
        /// checked operand must carry both a pin and an owning gate.
        /// </summary>
        public SyntaxCheckRuleFCommunicationDb(IFeedbackContext feedbackContext, IIdentWrapper identWrapper, ICheckOperand checkOperand) : base(feedbackContext)
        {
            IdentWrapper = identWrapper;
            FlgPin = checkOperand.Operand.Pin;
            GateName = checkOperand.Operand.OwningGate.GateName;
        }

        public override SyntaxCheckRuleResult Validate()
        {
            var result = new SyntaxCheckRuleResult();
            // Any failing guard means the rule does not apply, and the empty result raises no
            // message. The HasStatics test comes after IsAnyKindContaining(OB_DB), so
            // DataBlockBase is read only for data-block idents.
            if (!FailsafeIdentifier.IsSENDS7orRCVS7(GateName)
                || !FailsafeIdentifier.IsSEND_DBOrRCV_DB(FlgPin.Name)
                || !IdentWrapper.IsAnyKindContaining(IdentKind.OB_DB)
                || !IdentWrapper.DataBlockBase.BlockInterface.HasStatics)
            {
                return result;
            }

            var dbBlock = IdentWrapper.DataBlockBase;

            // Each helper builds its own result, and the first violation stops the chain, so at
            // most one message is reported per operand.
            if (IsInvalidDb(dbBlock, out var validationResult))
            {
                return validationResult;
            }

            if (AreBoolCountRulesViolated(dbBlock, out validationResult))
            {
                return validationResult;
            }

            // This runs before the order check, so any member ranked -1 is reported here as a
            // disallowed type. It never reaches IsOrderViolated, where it would show up as an
            // order error.
            if (ContainsInvalidDataType(dbBlock, out validationResult))
            {
                return validationResult;
            }

            if (IsOrderViolated(dbBlock, out validationResult))
            {
                return validationResult;
            }

            return result;
        }

        private bool IsInvalidDb(IOfflineBlockBase dbBlock, out SyntaxCheckRuleResult result)
        {
            result = new SyntaxCheckRuleResult();
            // A non-fail-safe ident and a fail-safe instance data block both produce the same
            // global-DB-only message.
            if (!IdentWrapper.IsFailSafe || dbBlock is IFInstanceDataBlock)
            {
                result.MessageCell = GenerateMessage("S7FCO_ERR_ONLY_GLOBAL_DB_ALLOWED_AS_PBK_COM_DB", IdentWrapper.VariableName);
                return true;
            }

            return false;
        }

        private bool IsOrderViolated(IOfflineBlockBase dbBlock, out SyntaxCheckRuleResult result)
        {
            result = new SyntaxCheckRuleResult();
            // The ranks are listed in the order that AllMembers yields the static members.
            var order = dbBlock.BlockInterface.Statics.AllMembers.Select(GetOperandTypeOrder).ToList();
            // Starting at 1, the lowest rank, lets the first member always pass.
            var lastOrder = 1;

            foreach (var currentOrder in order)
            {
                // For example, BOOL, INT, DINT gives 1, 16, 32 and passes, while INT followed by
                // BOOL gives 16 then 1 and fails here.
                if (currentOrder < lastOrder)
                {
                    result.MessageCell = GenerateMessage("S7FCO_ERR_PBK_DB_WRONG_DECLARATION_ORDER", IdentWrapper.VariableName);
                    return true;
                }

                lastOrder = currentOrder;
            }

            return false;
        }

        private bool AreBoolCountRulesViolated(IOfflineBlockBase dbBlock, out SyntaxCheckRuleResult result)
        {
            result = new SyntaxCheckRuleResult();
            var boolCount = GetBoolInterfaceMemberCount(dbBlock);

            // The limit is checked before the multiple-of-16 rule, so 144 leading BOOLs report the
            // limit and 20 report the multiple rule. Zero BOOLs pass, because 0 % 16 is 0.
            if(boolCount > 128)
            {
                result.MessageCell = GenerateMessage("S7FCO_ERR_PBK_DB_BOOL_COUNT_LIMIT_EXCEEDED");
                return true;
            }

            if (boolCount % 16 != 0)
            {
                result.MessageCell = GenerateMessage("S7FCO_ERR_PBK_DB_BOOL_DECLARATION_COUNT_NO_MULTIPLE_OF_WORD");
                return true;
            }

            return false;
        }    

        private int GetBoolInterfaceMemberCount(IOfflineBlockBase dbBlock)
        {            
            // TakeWhile counts only the leading run of BOOL members and stops at the first other
            // type. A BOOL declared later is not counted here; it is caught by the order check,
            // because rank 1 follows a higher rank.
            return dbBlock.BlockInterface.Statics.AllMembers.TakeWhile(t => TypeDataUtilities.GetArrayOperandType(t.TypeData).Equals(TypeClass.BOOL)).Count();
        }

        private bool ContainsInvalidDataType(IOfflineBlockBase dbBlock, out SyntaxCheckRuleResult result)
        {
            result = new SyntaxCheckRuleResult();
            // Only the first offending member is reported, even if several have disallowed types.
            var invalidMember = dbBlock.BlockInterface.Statics.AllMembers.FirstOrDefault(t => GetOperandTypeOrder(t) == -1);
            if (invalidMember != null)
            {
                // The message gets the member path in the form Variable\Member, plus the member's
                // declared type name.
                result.MessageCell = GenerateMessage("S7FCO_ERR_PBK_DB_NOT_ALLOWED_DATATYPE", $"{IdentWrapper.VariableName}\\{invalidMember.Name}", invalidMember.TypeName);
                return true;
            }

            return false;
        }    
        
        private int GetOperandTypeOrder(IFDataMember member)
        {
            var operandType = TypeDataUtilities.GetArrayOperandType(member.TypeData);

            // -1 is the sentinel for a type missing from the table. ContainsInvalidDataType tests
            // for it.
            return OperandTypeToOrderMapper.TryGetValue(operandType, out var order)
                ? order
                : -1;
        }
    }
}
