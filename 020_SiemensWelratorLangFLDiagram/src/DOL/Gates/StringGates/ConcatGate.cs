/*
 * Models a concatenation gate for STRING values by reusing the binary string gate and changing
 * only what differs for concatenation. The constructor chooses a part selector for
 * extensible-input families. Pin cardinality is fixed at two for an EN1 pin that has no template
 * cardinality. Status evaluation goes to the status calculator's concat routine, and sanity
 * checking goes to the factory's concat check.
 */
using System;
using Siemens.Welrator.Lang.FLD.FLDAPI.Internal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.BlockLogic.DebugInfo;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDAPIInternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.Extraction.BlockLogic.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.Paths.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.ResultPart.PlusConstruction;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.SwTarget.Interfaces;
using Siemens.Welrator.Lang.Symbols.DOLExternal.DataContainer;
using Siemens.Welrator.Lang.Platform.DOLExternal.Texts;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Lang.Platform.DOLExternal.FLDTextLad.Tia;
using Siemens.Welrator.Lang.SwTarget.DOLExternal;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.StringGates
{
    /// <summary>
    /// Concatenation gate for elements of type STRING
    /// </summary>
    internal class ConcatGate : StringBinaryGate
    {
        #region Constructors

        /// <summary>
        /// CTOR
        /// </summary>
        /// <param name="family">The FLDInterface of this LogicGate's corresponding FLDFamily</param>
        /// <param name="type">GateType</param>
        public ConcatGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
            // Only families whose inputs extend from two to many get a PartSelectorPartAndNotPart;
            // for any other family type this constructor leaves PartSelector as the base
            // constructor set it.
            if (family.Type == FamilyType.LREFExtensibleInputTwoOrMany)
            {
                // e.g. string Concat boxes
                this.PartSelector = new PartSelectorPartAndNotPart(family.Type);
            }
        }
        #endregion Constructor
        
        #region IGateInfo
        /// <summary>
        /// See FLDGate.GetCardForPin() 
        /// </summary>
        /// <param name="pin">The FLDPin.</param>
        /// <param name="attribs">The attributes.</param>
        /// <returns>Cardinality of the pin.</returns>
        public override int GetCardForPin(IFLDPinInstance pin, IFLDPartAttributes attribs)
        {
            // Both tests must hold. An EN1 pin whose template cardinality is null, empty or
            // whitespace gets a fixed cardinality of 2, while an EN1 pin with any cardinality
            // text, or any other pin, uses the base rule.
            if (String.IsNullOrWhiteSpace(pin.TemplateReferenceCardinality) && pin.UId.Name == Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PinNames.EN1)
            {
                return 2;
            }
            else
            {
                return base.GetCardForPin(pin, attribs);
            }
        }
        #endregion IGateInfo

        protected override IDebugOperand CalculateRlo(PlusOperator operation, TypeClass stringType, TypeClass lenType, IConvertibleOperand in1Value, IConvertibleOperand in2Value, IConvertibleOperand outValue, IPartStatusCalculator statusCalculator)
        {
            // The operator and length type go unused here; note the argument order, with the
            // output operand passed before the two inputs.
            return statusCalculator.CalculateStrConcat(stringType, outValue, in1Value, in2Value);
        }

        public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
        {
            if (factory == null)
            {
                // Fails fast and names the parameter, instead of a NullReferenceException on the
                // next line.
                throw new ArgumentNullException("factory");
            }
            return factory.GetConcatGateCheck();
        }
    }
}
