/*
 * Holds the networks, parts, operands and wires that TextNetworkReader builds from the text, and
 * the parse result that carries either those networks or the fault messages. Each element class
 * implements a text LAD interface and its text network (TF) twin over one set of fields, so both
 * models read the same objects. The TF views cast the collections and map scopes through
 * TextFldNetwork.ToTextFldScope. TextLadNetwork keeps gates, calls and instructions in one Parts
 * list and sorts them by type when read. TextFldNetwork wraps a network to list its labels,
 * references and parts as TF network elements.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Feedback;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects.Verification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using ILabel = Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects.ILabel;
using TF = Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
using TFParser = Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser;

namespace Siemens.Welrator.Lang.FLD.TextLad.DOL.Parser
{
    // The networks, parts, operands and wires that TextNetworkReader reads from the text; each
    // serves both the text LAD model and the text network (TF) model.

    internal class TextLadParseResult : ITextLadParseResult
    {
        /// <summary>
        /// The interface views hand out these same lists, so anything added here after the result
        /// is returned shows through them.
        /// </summary>
        public List<ITextLadMessage> Messages { get; } = new List<ITextLadMessage>();
        public List<ITextLadNetwork> TextLadNetworks { get; } = new List<ITextLadNetwork>();
        IEnumerable<ITextLadMessage> ITextLadParseResult.Messages => Messages;
        IEnumerable<ITextLadNetwork> ITextLadParseResult.TextLadNetworks => TextLadNetworks;
    }

    internal class TextLadNetwork : ITextLadNetwork
    {
        public string Language { get; set; }
        public IDictionary<string, string> Pragmas { get; } = new Dictionary<string, string>();
        /// <summary>
        /// Gates, call parts and instruction parts all go here in reading order; the explicit Parts
        /// view, CallParts and InstructionParts sort them by their runtime type.
        /// </summary>
        public List<IPart> Parts { get; } = new List<IPart>();
        public List<ILabel> Labels { get; } = new List<ILabel>();
        public List<IOperandReference> References { get; } = new List<IOperandReference>();
        public List<IWire> Wires { get; } = new List<IWire>();
        /// <summary>The plain parts (gates); calls and instructions are made by their own creators.</summary>
        IEnumerable<IPart> ITextLadNetwork.Parts => Parts.Where(p => !(p is ICallPart) && !(p is IInstructionPart));
        /// <summary>
        /// FindAll and ConvertAll build a new list on every read, so a caller's list doesn't follow
        /// later changes to Parts.
        /// </summary>
        public IEnumerable<ICallPart> CallParts => Parts.FindAll(p => p is ICallPart).ConvertAll(p => (ICallPart)p);
        public IEnumerable<IInstructionPart> InstructionParts => Parts.FindAll(p => p is IInstructionPart).ConvertAll(p => (IInstructionPart)p);
        IEnumerable<ILabel> ITextLadNetwork.Labels => Labels;
        IEnumerable<IOperandReference> ITextLadNetwork.References => References;
        IEnumerable<IWire> ITextLadNetwork.Wires => Wires;
    }

    /// <summary>A network as the text network model sees it: its parts, labels and references, and its wires.</summary>
    internal class TextFldNetwork : TF.ITextFldNetwork
    {
        /// <summary>
        /// Only the reference is kept; NetworkElements and Wires read the network's lists anew on
        /// each enumeration.
        /// </summary>
        private readonly TextLadNetwork m_Network;

        public TextFldNetwork(TextLadNetwork network)
        {
            m_Network = network;
        }

        /// <summary>
        /// Labels come first, then references, then parts, each group in the order read; wires are
        /// left out here and come through Wires.
        /// </summary>
        public IEnumerable<TF.INetworkElement> NetworkElements =>
            m_Network.Labels.Cast<TF.INetworkElement>().Concat(m_Network.References.Cast<TF.INetworkElement>()).Concat(m_Network.Parts.Cast<TF.INetworkElement>());

        public IEnumerable<TF.IWire> Wires => m_Network.Wires.Cast<TF.IWire>();

        /// <summary>The text network model has no numeric scope: a constant has none.</summary>
        internal static TF.OperandsScope ToTextFldScope(OperandsScope scope)
        {
            // Numeric, which ReadOperand gives to constants, and any other value fall to None;
            // Local, Global and RedundantIO keep their names.
            switch (scope)
            {
                case OperandsScope.Local:
                    return TF.OperandsScope.Local;
                case OperandsScope.Global:
                    return TF.OperandsScope.Global;
                case OperandsScope.RedundantIO:
                    return TF.OperandsScope.RedundantIO;
                default:
                    return TF.OperandsScope.None;
            }
        }
    }

    /// <summary>
    /// Base of every part; the overrides of Accept pick the visitor method for calls and
    /// instructions, and uId passes through untouched.
    /// </summary>
    internal class TextLadPart : IPart, TF.IPart
    {
        public string Name { get; set; }
        public TextLadAdditionalAttributes Attributes { get; } = new TextLadAdditionalAttributes();
        public IAdditionalAttributes AdditionalAttributes => Attributes;
        TF.IAdditionalAttributes TF.IPart.AdditionalAttributes => Attributes;
        public virtual void Accept(TFParser.INetworkElementVisitor visitor, int uId) => visitor.VisitPart(this, uId);
    }

    internal class TextLadCallPart : TextLadPart, ICallPart, TF.ICallPart
    {
        /// <summary>
        /// Set by CreatePart without the leading '#' and enclosing double quotes, with any index
        /// such as "inst[3]" still on the end.
        /// </summary>
        public string InstanceName { get; set; }
        public OperandsScope OperandScope { get; set; }
        public IEnumerable<ICallParameterInfo> CallParameterInfos { get; } = new List<ICallParameterInfo>();
        TF.OperandsScope TF.ICallPart.OperandScope => TextFldNetwork.ToTextFldScope(OperandScope);
        // The text network model keeps the index of a multi-instance element ("#inst[3]") apart.
        string TF.ICallPart.InstanceName => InstanceName.EndsWith("]") && InstanceName.IndexOf('[') > 0 ? InstanceName.Substring(0, InstanceName.IndexOf('[')) : InstanceName;
        /// <summary>
        /// For "inst[3]" the '[' is at 4, so the rest "3]" loses its ']' and gives "3", while the
        /// TF InstanceName gives "inst"; a name without a trailing ']', or one starting with '[',
        /// has no index and gives null.
        /// </summary>
        public string ArrayIndex => InstanceName.EndsWith("]") && InstanceName.IndexOf('[') > 0 ? InstanceName.Substring(InstanceName.IndexOf('[') + 1).TrimEnd(']') : null;
        IEnumerable<TF.ICallParameterInfo> TF.ICallPart.CallParameterInfos => Enumerable.Empty<TF.ICallParameterInfo>();
        public override void Accept(TFParser.INetworkElementVisitor visitor, int uId) => visitor.VisitCallPart(this, uId);
    }

    internal class TextLadInstructionPart : TextLadPart, IInstructionPart, TF.IInstructionPart
    {
        /// <summary>
        /// Empty unless the instruction was written after an instance path; "#inst.TON" gives {
        /// "inst" }.
        /// </summary>
        public string[] InstanceNames { get; set; } = new string[0];
        public string[] GetInstanceNames() => InstanceNames;
        public OperandsScope InstanceOperandScope { get; set; }
        TF.OperandsScope TF.IInstructionPart.InstanceOperandScope => TextFldNetwork.ToTextFldScope(InstanceOperandScope);
        public override void Accept(TFParser.INetworkElementVisitor visitor, int uId) => visitor.VisitInstructionPart(this, uId);
    }

    internal class TextLadAdditionalAttributes : IAdditionalAttributes, TF.IAdditionalAttributes
    {
        public bool DisableEno { get; set; }
        public bool IsEnPinDisplayed { get; set; }
        public bool IsEnoPinDisplayed { get; set; }
        /// <summary>The negated pins in the order read; the text LAD model takes the last.</summary>
        public IList<string> NegatedConnectionPinNames { get; } = new List<string>();
        /// <summary>
        /// Null when no pin is negated; with a negated line in and a negated line out, the line
        /// out, added last, is the one given.
        /// </summary>
        public string NegatedConnectionPinName => NegatedConnectionPinNames.LastOrDefault();
        /// <summary>
        /// Cardinalities hold the Card templates, Operations every template that ReadTemplates has
        /// no case for.
        /// </summary>
        public List<TextLadTemplateValue> Cardinalities { get; } = new List<TextLadTemplateValue>();
        public List<TextLadTemplateValue> Operations { get; } = new List<TextLadTemplateValue>();
        /// <summary>
        /// ToList copies into a new list on each read, so adding to the returned list leaves the
        /// attributes unchanged.
        /// </summary>
        public IList<ITemplateCardinality> TemplateCardinalities => Cardinalities.ToList<ITemplateCardinality>();
        public IList<ITemplateOperation> TemplateOperations => Operations.ToList<ITemplateOperation>();
        IList<TF.ITemplateCardinality> TF.IAdditionalAttributes.TemplateCardinalities => Cardinalities.ToList<TF.ITemplateCardinality>();
        IList<TF.ITemplateOperation> TF.IAdditionalAttributes.TemplateOperations => Operations.ToList<TF.ITemplateOperation>();
        /// <summary>
        /// Filled from the S7_Templates entry, one value per named type.
        /// </summary>
        public IList<ITemplateType> TemplateTypes { get; } = new List<ITemplateType>();
        public ITemplateEquation TemplateEquation => null;
        TF.ITemplateEquation TF.IAdditionalAttributes.TemplateEquation => null;
        /// <summary>
        /// Holds the S7_MLC and S7_GenerateENO templates of this part as written.
        /// </summary>
        public IDictionary<string, string> CurrentPartPragma { get; } = new Dictionary<string, string>();
    }

    /// <summary>
    /// One record serves as cardinality, operation and type: Card entries fill Cardinality, the
    /// others Name and Value.
    /// </summary>
    internal class TextLadTemplateValue : ITemplateCardinality, ITemplateOperation, ITemplateType, TF.ITemplateCardinality, TF.ITemplateOperation
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public int Cardinality { get; set; }
        /// <summary>
        /// Compares without case, so "auto" counts; a null Value gives false.
        /// </summary>
        public bool IsAuto => string.Equals(Value, "AUTO", System.StringComparison.OrdinalIgnoreCase);
    }

    internal class TextLadLabel : ILabel, TF.ILabel
    {
        public string Name { get; set; }
        public void Accept(TFParser.INetworkElementVisitor visitor, int uId) => visitor.VisitLabel(this, uId);
    }

    /// <summary>
    /// A path is a chain: its first component is this object and each later one hangs on
    /// NextComponent, as ReadOperand builds it.
    /// </summary>
    internal class TextLadOperandReference : IOperandReference, TF.IOperandReference
    {
        public string Name { get; set; }
        public OperandsScope Scope { get; set; }
        public DeRefFlag DerefFlag { get; set; } = DeRefFlag.NoDeRef;
        public string ArrayIndex { get; set; }
        public string Slice { get; set; }
        public IOperandReference NextComponent { get; set; }
        public bool IsConstant { get; set; }
        public bool IsNamedValue { get; set; }
        /// <summary>A block written by its kind and number ("%FB12", "%FC3").</summary>
        public bool IsAddressIdentifier { get; set; }
        TF.OperandsScope TF.IOperandReference.Scope => TextFldNetwork.ToTextFldScope(Scope);
        /// <summary>
        /// ReadOperand only links TextLadOperandReference objects, so the cast holds for parsed
        /// paths.
        /// </summary>
        TF.IOperandReference TF.IOperandReference.NextComponent => (TextLadOperandReference)NextComponent;
        public void Accept(TFParser.INetworkElementVisitor visitor, int uId) => visitor.VisitOperandReference(this, uId);
    }

    internal class TextLadWire : IWire, TF.IWire
    {
        /// <summary>
        /// Filled by NetworkReader.Close from a group that has at least two connections or holds a
        /// power rail.
        /// </summary>
        public List<IConnection> Connections { get; } = new List<IConnection>();
        IEnumerable<IConnection> IWire.Connections => Connections;
        IEnumerable<TF.IConnection> TF.IWire.Connections => Connections.Cast<TF.IConnection>();
        // Wires are made after the network's elements, not through the visitor.
        public void Accept(TFParser.INetworkElementVisitor visitor, int uId)
        {
        }
    }

    internal class TextLadPartConnection : IPartConnection, TF.IPartConnection
    {
        public TextLadPart Part { get; set; }
        IPart IPartConnection.Part => Part;
        TF.IPart TF.IPartConnection.Part => Part;
        public string PinName { get; set; }
        public bool IsPowerLine => false;
    }

    internal class TextLadOperandConnection : IOperandConnection, TF.IOperandConnection
    {
        public TextLadOperandReference Reference { get; set; }
        IOperandReference IOperandConnection.Reference => Reference;
        TF.IOperandReference TF.IOperandConnection.Reference => Reference;
        public bool IsPowerLine => false;
    }

    internal class TextLadPowerRail : IPowerRail, TF.IPowerRail
    {
        /// <summary>
        /// The connection that stands for the power rail; GetNamedWire puts one at the head of the
        /// "wire#powerrail" group, and Close keeps such a group even when it has nothing else.
        /// </summary>
        public bool IsPowerLine => true;
    }
}
