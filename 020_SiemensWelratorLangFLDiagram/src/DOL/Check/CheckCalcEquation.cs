using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.PlcLanguages.FLGraphicEditor;
using Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.BlockCheck;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check
{
    class CheckCalcEquation
    {
        public CheckCalcEquation() { }

        /// <summary>
        /// Checks and optionally corrects the equation depending on cardinality and expanded pins.
        /// Cardinality and ExpandFanPins are NOT used to validate the equation.
        /// Cardinality is only used to correct the equation string.
        /// </summary>
        public CheckEquationResult CheckEquation(IIdentInfo identInfo
                                               , EquationContext equationContext
                                               , bool expandPins
                                               , Func<ErrorInfo, IMessageCell> generateSingleMessage)
        {
            // Checked up front because a failed check calls this delegate to build the message
            // cell; a null would only fail later, and only on invalid equations.
            if (generateSingleMessage == null)
                throw new System.ArgumentNullException(nameof(generateSingleMessage));

            int cardinality = equationContext.Cardinality;
            string equation = equationContext.Equation;
            System.Drawing.CharacterRange errorRange;
            BlockLogicError errorValue;
            string[] errorParam;
            IMessageCell cell = null;

            // The cast to object forces a reference null check, so an overloaded equality operator
            // on the UIInfo type cannot affect which compiler is chosen.
            var calcCompiler = (object)equationContext.UIInfo == null
                ? new CalcCompiler.CalcCompiler(identInfo)
                : new CalcCompiler.UICalcCompiler(identInfo, equationContext.UIInfo);

            var checkResult = default(bool);
            if (expandPins)
            {
                // Only this branch passes cardinality out-parameters, so only here can the
                // returned equation and cardinality differ from the input; otherwise both stay as
                // read from the context.
                checkResult = calcCompiler.CheckEquation(equationContext.Equation
                                                       , equationContext.OperandType
                                                       , default(IFLDPart)
                                                       , equationContext.Cardinality
                                                       , out cardinality
                                                       , out equation // replaced the equation with correct equation dependend on cardinality and uppercase
                                                       , out errorRange
                                                       , out errorValue
                                                       , out errorParam);
            }
            else
            {
                // Important for "expandPins == false":
                // If Cardinality and ExpandFanPins are used inside CheckEquation, 
                // the parameter '#' is told to the compiler, which the user does not know. 
                // It is an internal ST syntax that is used if FanPins are expanded (Expand FanPins).
                // The problem is that using '#' inside equation (in case ExpandFanPins checked OFF)
                // produces some error, or worse can lead to wrong code gen.
                // Solution is to not use ExpandFanPins and cardinality in CheckEquation, but later on.
                checkResult = calcCompiler.CheckEquation(equationContext.Equation
                                                       , equationContext.OperandType
                                                       , equationContext.Cardinality
                                                       , out errorRange
                                                       , out errorValue
                                                       , out errorParam);
            }

            // The message cell stays null when the check passes, so callers can treat a null cell
            // as "no error".
            if (!checkResult)
            {
                // Position 0 is passed for every error; the location of the error inside the
                // formula is carried separately by errorRange.
                cell = generateSingleMessage(new ErrorInfo(0, errorValue, errorParam));
            }

            return new CheckEquationResult(checkResult, equation, cardinality, errorRange, cell);
        }

        /// <summary>
        /// Change the input parameter of an equation after a pin is deleted from calc box.
        /// </summary>
        public bool RenumberEquationInputs(int deletedInputNumber, string equation, out string newEquation)
        {
            // Inputs numbered above the deleted pin move down by one so the formula still refers
            // to the same wires; the return value reports whether renumbering succeeded.
            return CalcCompiler.CalcCompiler.RenumberEquationInputs(deletedInputNumber, equation, out newEquation);
        }

        /// <summary>
        /// Change the input parameter of an equation after one or more pins are deleted from calc box.
        /// </summary>
        public bool RenumberEquationInputs(List<int> deletedInputNumbers, string equation, out string newEquation)
        {
            // Same as the single-pin overload but for several deleted pins at once, which lets the
            // compiler shift the numbers in one pass instead of shifting repeatedly.
            return CalcCompiler.CalcCompiler.RenumberEquationInputs(deletedInputNumbers, equation, out newEquation);
        }

        /// <summary>
        /// Bit-string types and BOOL get a logic example, every other operand type an arithmetic
        /// one, so the suggestion only uses operators that fit the type.
        /// </summary>
        public IEnumerable<string> GetExampleEquations(EquationContext equationContext)
        {
            switch (equationContext.OperandType)
            {
                case TypeClass.BOOL:
                case TypeClass.BYTE:
                case TypeClass.WORD:
                case TypeClass.DWORD:
                    return new string[] { "(IN1 AND IN2) OR (IN1 XOR IN2)" };

                default:
                    return new string[] { "(IN1 + IN2) * (IN1 - IN2)" };
            }
        }

        public IEnumerable<string> GetPossibleOperations(EquationContext equationContext)
        {
            List<string> operations = new List<string>();

            // Each operation can have several spellings; the true flag is passed for every one,
            // and all spellings are collected in the order they are returned.
            foreach (var newVar in CalcHelper.GetOperationsForType(equationContext.OperandType))
            {
                operations.AddRange(CalcHelper.GetStringRepresentationsForOperation(newVar, true));
            }

            return operations;
        }

        #region Check called from CodeGen
        /// <summary>
        /// Returns false, with a default error and an empty parameter array, when the part is null
        /// or no cardinality can be found, so a missing part reads as "cannot calculate" and not as
        /// valid.
        /// </summary>
        public bool CheckEquation(IFLDCalcPart calcPart, out BlockLogicError messageId, out string[] errorParam)
        {
            // called by global register optimizing in order to check if a pin calc part may calculate and write a dop register
            messageId = new BlockLogicError();
            errorParam = new string[0];
            bool retVal = false;

            if (calcPart != null)
            {
                int? cardinalitiy = null;

                IFLDPartConnection conn;
                // The cardinality of the connection on the first input pin takes priority; the
                // template attributes are only consulted when that connection is missing or null.
                if (calcPart.AccessHelper.TryGetConnection(PinNames.QUAD_MOVE_IN1, 1, out conn) && conn != null)
                {
                    cardinalitiy = conn.Cardinality;
                }
                else
                {
                    // Only the first template parameter of type EQUATION is used; further equation
                    // parameters are ignored.
                    foreach (IFamilyTemplateInfo info in calcPart.GateFacade.FamilyFacade.TemplateParameterInfo)
                    {
                        if (info.Type == TemplateType.EQUATION)
                        {
                            cardinalitiy = calcPart.PartAttributes.GetCardinality(info.Name);
                            break;
                        }
                    }
                }

                // Without a cardinality the equation is not compiled at all and the result stays
                // false.
                if (cardinalitiy.HasValue)
                {
                    CalcCompiler.CalcCompiler calcCompiler = new CalcCompiler.CalcCompiler(calcPart);
                    if (calcCompiler != null)
                    {
                        System.Drawing.CharacterRange errorRange;
                        retVal = calcCompiler.CheckEquation(calcPart.Equation, calcPart.SrcType, cardinalitiy.Value, out errorRange, out messageId, out errorParam);
                    }
                }
            }

            return retVal;
        }
        #endregion
    }
}
