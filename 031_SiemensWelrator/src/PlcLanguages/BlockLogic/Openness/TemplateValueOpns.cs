/*
 * Represents one template value, made of a name and TemplateType in its attributes plus a string
 * Value, and converts it between XML, the exchange part model and instruction or call data. Import
 * and Export are handed to an ICalculateInterface strategy: TemplateValueOpnsLogicV15 unless the
 * reader constructor supplies another. The Fill variants build instances from an SCL instruction,
 * from a template variable with its call info, or from a raw type, name and value. Create pushes a
 * list of them onto an IExchangePartEOM according to type. Value is held as a string, so
 * cardinalities are parsed back to int when created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.EOM.Interfaces.ExchangeInterface.Exchange;
using Siemens.Welrator.Lang.FLDiagram.DOLInternal.IdentDataEOM.IdentData;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.BRIVOBEX.OpennessSupport;
using Siemens.Welrator.PlcLanguages.BlockLogic.STL.EOM;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness
{
    public class TemplateValueOpns : GeneralOpns
    {
        /// <summary>
        /// Every constructor except the logic-taking one keeps this default; a null strategy makes
        /// Import and Export throw BlockLogicException.
        /// </summary>
        private ICalculateInterface calculateStrategy = new TemplateValueOpnsLogicV15();

        /// <summary>
        /// Uses only the first DataType template variable, and takes its value from the
        /// instruction's TemplateValueType rather than from the variable. A UId is drawn from
        /// uIDProvider only when such a variable exists; otherwise the cleared instance, with an
        /// empty Value, is returned.
        /// </summary>
        internal static TemplateValueOpns Fill(ISCLOpennessInstruction brivobexOpenessInstruction, UIdProvider uIDProvider)
        {
            var templateValueOpns = new TemplateValueOpns();

            foreach (var templateVar in brivobexOpenessInstruction.InstructionData.TemplateVariables)
            {
                if (templateVar.Type == TemplateType.DataType)
                {
                    templateValueOpns.Attributes = new TemplateValueAttributesOpns(templateVar.Name, TemplateType.DataType, uIDProvider.GetUId());
                    templateValueOpns.Value = brivobexOpenessInstruction.TemplateValueType;
                    break;
                }
            }

            return templateValueOpns;
        }

        public TemplateValueOpns()
        {
            Clear();
        }

        public TemplateValueOpns(TemplateValueAttributesOpns attribute, string value, ProgrammingLanguage language)
            : this()
        {
            Attributes = attribute;
            Value = value;
            Language = language;
        }
        /// <summary>
        /// Language is not set here and stays Unknown from Clear.
        /// </summary>
        public TemplateValueOpns(string name, TemplateType type, string value, int uid)
            : this()
        {
            Attributes = new TemplateValueAttributesOpns(name, type, uid);
            Value = value;
        }
        public TemplateValueOpns(TemplateValueOpns opns)
            : this()
        {
            if (opns == null)
            {
                throw new ArgumentNullException(nameof(opns));
            }
            // Attributes are cloned, so the copy never shares an attribute object with the source;
            // opns.Attributes must be non-null.
            Attributes = (TemplateValueAttributesOpns)opns.Attributes.Clone();
            Value = opns.Value;
            Language = opns.Language;
        }
        /// <summary>
        /// The strategy is assigned before Import runs, so the supplied logic does the parsing;
        /// extraParams is passed as 0.
        /// </summary>
        public TemplateValueOpns(ICalculateInterface logic, XmlReader xmlReader, ProgrammingLanguage language, string parentUId = "") 
            : this()
        {
            calculateStrategy = logic;
            Import(xmlReader, language, parentUId, 0);
        }

        public string Value { get; set; }

        public override void Import(XmlReader xmlReader, ProgrammingLanguage language = ProgrammingLanguage.Unknown, string parentUId = "", object extraParams = null)
        {
            if (calculateStrategy == null)
            {
                throw new BlockLogicException("Component strategy is null");
            }

            // Language is set before delegating, so the strategy sees the requested language on
            // this object.
            Language = language;
            calculateStrategy.Import(this, xmlReader, language, parentUId, extraParams);
        }

        public override void Export(XmlWriter xmlWriter, CompileUnitExportFlags flags)
        {
            if (calculateStrategy == null)
            {
                throw new BlockLogicException("Component strategy is null");
            }

            calculateStrategy.Export(this, xmlWriter, flags);
        }

        /// <summary>
        /// Value becomes an empty string, not null, and Attributes becomes a new default instance.
        /// </summary>
        public override void Clear()
        {
            Language = ProgrammingLanguage.Unknown;
            Attributes = new TemplateValueAttributesOpns();
            Value = string.Empty;
        }

        /// <summary>
        /// Each entry is dispatched by its attribute Type, which requires Attributes to be a
        /// TemplateValueAttributesOpns. A Cardinality value goes through int.Parse, so "3" becomes
        /// 3 and a non-numeric value throws FormatException. Any type other than the three handled
        /// throws NotImplementedException.
        /// </summary>
        internal static void Create(IList<TemplateValueOpns> iList, IExchangePartEOM newPart)
        {
            if (iList == null)
            {
                throw new ArgumentNullException(nameof(iList));
            }

            if (newPart == null)
            {
                throw new ArgumentNullException(nameof(newPart));
            }
            foreach (TemplateValueOpns templateValue in iList)
            {
                switch (((TemplateValueAttributesOpns)templateValue.Attributes).Type)
                {
                    case TemplateType.Cardinality:
                        newPart.AddTemplateCardinality(((TemplateValueAttributesOpns)templateValue.Attributes).Name, int.Parse(templateValue.Value));
                        break;
                    case TemplateType.Operation:
                        newPart.AddTemplateOperation(((TemplateValueAttributesOpns)templateValue.Attributes).Name, templateValue.Value);
                        break;
                    case TemplateType.DataType:
                        CreateTemplateTypeType(newPart, templateValue);
                        break;
                    default:
                        throw new NotImplementedException("Unhandled template type");
                }
            }
        }

        /// <summary>
        /// Value may come back null when the call info holds no entry for the parameter's name.
        /// </summary>
        internal static TemplateValueOpns Fill(ITemplateVariableEOM templateParameter, ISTLCallInfoDataEOM callInfo)
        {
            var opns = new TemplateValueOpns();
            opns.Attributes = TemplateValueAttributesOpns.Fill(templateParameter, callInfo);
            opns.Value = GetValue(templateParameter, callInfo);
            return opns;
        }

        public static TemplateValueOpns Fill(Lang.IdentManager.DOLExternal.Ident.TemplateType type, string name, string value)
        {
            var opns = new TemplateValueOpns();
            opns.Attributes = TemplateValueAttributesOpns.Fill(type, name);
            opns.Value = value;
            return opns;
        }

        /// <summary>
        /// "12" returns 12, while "abc" or an empty string throws a UserException carrying the
        /// value and parentUId.
        /// </summary>
        internal static int GetTemplateCardinality(string templateValue, string parentUId)
        {
            int templateCardinality;
            if (!int.TryParse(templateValue, out templateCardinality))
            {
                throw new Automation.CommonServices.UserException("FeedbackOpenness", "Openness_FeedBack_WrongType",
                    (MultilingualText)"TemplateValue", (MultilingualText)typeof(byte).ToString(), (MultilingualText)templateValue, (MultilingualText)parentUId);
            }
            return templateCardinality;
        }

        private static void CreateTemplateTypeType(IExchangePartEOM newPart, TemplateValueOpns templateValue)
        {
            newPart.AddTemplateType(((TemplateValueAttributesOpns)templateValue.Attributes).Name, templateValue.Value, false);
        }

        /// <summary>
        /// Finds the call-info entry whose Item1 equals the parameter name. Single throws if two
        /// entries share that name, and the result stays null when none matches or the type is
        /// unhandled. Example: a cardinality entry ("N", 4) yields "4".
        /// </summary>
        private static string GetValue(ITemplateVariableEOM templateParameter, ISTLCallInfoDataEOM callInfo)
        {
            string value = null;

            switch (templateParameter.Type)
            {
                case TemplateType.DataType:
                    if (callInfo.TemplateType.Any(type => type.Item1 == templateParameter.Name))
                    {
                        value = callInfo.TemplateType.Single(type => type.Item1 == templateParameter.Name).Item2;
                    }
                    break;
                case TemplateType.Cardinality:
                    if (callInfo.TemplateCardinality.Any(card => card.Item1 == templateParameter.Name))
                    {
                        value = callInfo.TemplateCardinality.Single(card => card.Item1 == templateParameter.Name).Item2.ToString();
                    }
                    break;
                case TemplateType.Operation:
                    if (callInfo.TemplateOperation.Any(operation => operation.Item1 == templateParameter.Name))
                    {
                        value = callInfo.TemplateOperation.Single(operation => operation.Item1 == templateParameter.Name).Item2;
                    }
                    break;
            }
            return value;
        }

        public override bool Equals(object obj)
        {
            return this.Equals(obj, false);
        }

        /// <summary>
        /// A non-TemplateValueOpns argument returns false.
        /// </summary>
        public override bool Equals(object obj, bool isImport)
        {
            TemplateValueOpns templateParam = obj as TemplateValueOpns;

            if (templateParam == null)
            {
                return false;
            }

            // Short-circuits in order, so Attributes is compared only when Language and Value
            // already match; isImport is passed on to the attribute comparison.
            bool areEqual =
                (Language == templateParam.Language) &&
                (Value == templateParam.Value) &&
                (Attributes.Equals(templateParam.Attributes, isImport))
                ;

            return areEqual;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override object Clone()
        {
            return new TemplateValueOpns(this);
        }

    }
}
