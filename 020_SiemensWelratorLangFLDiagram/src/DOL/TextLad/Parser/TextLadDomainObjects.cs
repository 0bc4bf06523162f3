using System.Collections.Generic;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Feedback;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects.Verification;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using ILabel = Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects.ILabel;

namespace Siemens.Welrator.Lang.FLD.TextLad.DOL.Parser
{
    // The networks, parts, operands and wires that TextLadParser reads from the text.

    internal class TextLadParseResult : ITextLadParseResult
    {
        public List<ITextLadMessage> Messages { get; } = new List<ITextLadMessage>();
        public List<ITextLadNetwork> TextLadNetworks { get; } = new List<ITextLadNetwork>();
        IEnumerable<ITextLadMessage> ITextLadParseResult.Messages => Messages;
        IEnumerable<ITextLadNetwork> ITextLadParseResult.TextLadNetworks => TextLadNetworks;
    }

    internal class TextLadNetwork : ITextLadNetwork
    {
        public string Language { get; set; }
        public IDictionary<string, string> Pragmas { get; } = new Dictionary<string, string>();
        public List<IPart> Parts { get; } = new List<IPart>();
        public List<ILabel> Labels { get; } = new List<ILabel>();
        public List<IOperandReference> References { get; } = new List<IOperandReference>();
        public List<IWire> Wires { get; } = new List<IWire>();
        IEnumerable<IPart> ITextLadNetwork.Parts => Parts;
        public IEnumerable<ICallPart> CallParts => Parts.FindAll(p => p is ICallPart).ConvertAll(p => (ICallPart)p);
        public IEnumerable<IInstructionPart> InstructionParts => Parts.FindAll(p => p is IInstructionPart).ConvertAll(p => (IInstructionPart)p);
        IEnumerable<ILabel> ITextLadNetwork.Labels => Labels;
        IEnumerable<IOperandReference> ITextLadNetwork.References => References;
        IEnumerable<IWire> ITextLadNetwork.Wires => Wires;
    }

    internal class TextLadPart : IPart
    {
        public string Name { get; set; }
        public TextLadAdditionalAttributes Attributes { get; } = new TextLadAdditionalAttributes();
        public IAdditionalAttributes AdditionalAttributes => Attributes;
    }

    internal class TextLadCallPart : TextLadPart, ICallPart
    {
        public string InstanceName { get; set; }
        public OperandsScope OperandScope { get; set; }
        public IEnumerable<ICallParameterInfo> CallParameterInfos { get; } = new List<ICallParameterInfo>();
    }

    internal class TextLadInstructionPart : TextLadPart, IInstructionPart
    {
        public string[] InstanceNames { get; set; } = new string[0];
        public string[] GetInstanceNames() => InstanceNames;
        public OperandsScope InstanceOperandScope { get; set; }
    }

    internal class TextLadAdditionalAttributes : IAdditionalAttributes
    {
        public bool DisableEno { get; set; }
        public bool IsEnPinDisplayed { get; set; }
        public bool IsEnoPinDisplayed { get; set; }
        public string NegatedConnectionPinName { get; set; }
        public IList<ITemplateCardinality> TemplateCardinalities { get; } = new List<ITemplateCardinality>();
        public IList<ITemplateOperation> TemplateOperations { get; } = new List<ITemplateOperation>();
        public IList<ITemplateType> TemplateTypes { get; } = new List<ITemplateType>();
        public ITemplateEquation TemplateEquation { get; set; }
        public IDictionary<string, string> CurrentPartPragma { get; } = new Dictionary<string, string>();
    }

    internal class TextLadTemplateValue : ITemplateCardinality, ITemplateOperation, ITemplateType
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public int Cardinality { get; set; }
        public bool IsAuto => string.Equals(Value, "AUTO", System.StringComparison.OrdinalIgnoreCase);
    }

    internal class TextLadLabel : ILabel
    {
        public string Name { get; set; }
    }

    internal class TextLadOperandReference : IOperandReference
    {
        public string Name { get; set; }
        public OperandsScope Scope { get; set; }
        public DeRefFlag DerefFlag { get; set; } = DeRefFlag.NoDeRef;
        public string ArrayIndex { get; set; }
        public string Slice { get; set; }
        public IOperandReference NextComponent { get; set; }
        public bool IsConstant { get; set; }
        public bool IsNamedValue { get; set; }
    }

    internal class TextLadWire : IWire
    {
        public List<IConnection> Connections { get; } = new List<IConnection>();
        IEnumerable<IConnection> IWire.Connections => Connections;
    }

    internal class TextLadPartConnection : IPartConnection
    {
        public IPart Part { get; set; }
        public string PinName { get; set; }
        public bool IsPowerLine => false;
    }

    internal class TextLadOperandConnection : IOperandConnection
    {
        public IOperandReference Reference { get; set; }
        public bool IsPowerLine => false;
    }

    internal class TextLadPowerRail : IPowerRail
    {
        public bool IsPowerLine => true;
    }
}
