/*
 * Base for the LAD and FBD rules that decide whether an instruction may be placed at a position in
 * a network that already has content. Subclasses set Language and implement
 * CanInsertInstructionToNetworkAtPosition. They combine two helpers defined here. One rejects a
 * pin that is EN, or an ENO not in the allowed set, either itself or through its connection. The
 * other rejects gates that are functions, polymorphic instructions outside a fixed list, or
 * internal instructions listed as having EN. Both name sets compare case-insensitively.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Safety.Editors.KopFup.Constants;
using Siemens.Welrator.Safety.Interface.CodeGeneration;

namespace Siemens.Welrator.Safety.Editors.KopFup.ConnectionRules
{
    internal abstract class PositionChecker : IPositionChecker
    {
        public abstract bool CanInsertInstructionToNetworkAtPosition(IFLGObject position, IFLGElementTypeInfo typeInfo, HashSet<GateDataTypeData> allowedEnoGates);

        /// <summary>
        /// Set by each subclass constructor and read by PositionCheckerLAD.IsEnEnoType.
        /// </summary>
        protected Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguage Language { get; set; }

        /// <summary>
        /// Returns false when the pin, or the pin it connects to, is judged EN or a disallowed ENO
        /// by FailsafeIdentifier.IsEnOrUnallowedEno. The connection is examined only when the pin
        /// is connected.
        /// </summary>
        protected bool CanBeConnectedToNetworkWithContent(IFLGPin pin, HashSet<GateDataTypeData> allowedEnoGates)
        {
            bool canBeConnected = true;

            if (FailsafeIdentifier.IsEnOrUnallowedEno(pin, allowedEnoGates))
            {
                canBeConnected = false;
            }
            else if (pin.IsConnected && FailsafeIdentifier.IsEnOrUnallowedEno(pin.Connection, allowedEnoGates))
            {
                canBeConnected = false;
            }

            return canBeConnected;
        }

        /// <summary>
        /// Non-gate elements are always accepted. Example: a polymorphic gate named ton matches TON
        /// case-insensitively, so it may be inserted, while an internal gate named CONV is refused.
        /// </summary>
        protected bool CanBeInsertedIntoNetworkWithContent(IFLGElementTypeInfo insertionTypeInfo)
        {
            bool canInsert = true;
            if (insertionTypeInfo.BaseTypeId == BaseType.Gate &&
                  (insertionTypeInfo.InstructionType == InstructionType.Function
                      || IsPolymorphicWithEnEno(insertionTypeInfo)
                      || IsInternalWithEn(insertionTypeInfo)))
            {
                canInsert = false;
            }
            return canInsert;
        }

        protected bool IsPolymorphicWithEnEno(IFLGElementTypeInfo insertionTypeInfo)
        {
            return insertionTypeInfo.InstructionType == InstructionType.Polymorphic && !s_PolymorphicFunctionsWithoutEnEno.Contains(insertionTypeInfo.IntName);
        }

        private bool IsInternalWithEn(IFLGElementTypeInfo insertionTypeInfo)
        {
            return insertionTypeInfo.InstructionType == InstructionType.Internal && s_FunctionsWithEn.Contains(insertionTypeInfo.IntName);
        }

        /// <summary>
        /// Polymorphic names listed here count as having no EN/ENO and so are allowed; any other
        /// polymorphic gate is refused in a network with content.
        /// </summary>
        private static readonly HashSet<string> s_PolymorphicFunctionsWithoutEnEno = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "??",
            "CTU",
            "CTD",
            "CTUD",
            "TP",
            "TOF",
            "TON",
        };

        /// <summary>
        /// Internal instruction names counted as having EN, built from GateType values via ToString
        /// plus the literal CONV.
        /// </summary>
        private static readonly HashSet<string> s_FunctionsWithEn = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.LADRestore.ToString(),
            Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.SetS1.ToString(),
            Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.SetSClkF.ToString(),
            Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.SetSClkR.ToString(),
            Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.SetR1.ToString(),
            Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.SetRClkF.ToString(),
            Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.SetRClkR.ToString(),
            Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.MoveBlk.ToString(),
            Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.FillBlk.ToString(),
            Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.GateType.MoveBlkVariant.ToString(),
            "CONV",
        };
    }
}
