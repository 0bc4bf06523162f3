/*
 * Builds an FLD network from a parsed text-LAD network. It creates an empty net and gives each
 * label, part, call part, instruction part and operand reference its own UId from that net. It
 * then opens a serialization exchange wrapped in decorators for unconnected-connection checks,
 * moving temp values and EN/ENO visibility. Element creators write the parts, labels, references,
 * call parts and instruction parts. Wires come last because they find their endpoints through the
 * UId maps, and Done closes the exchange.
 */
using static Siemens.Welrator.Lang.BlockHandling.DOLExternal.ProgrammingLanguageConversion;
namespace Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.FLDTextLad
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml;
    using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.ExchangeInterface.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.FLDNetSerialization.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.TextLad.Import.Interface;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.XmlStrings;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.CheckUnconnectedConnections.Current;
    using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.MoveTempValuesFromPartToIInstruction.Current;
    using Siemens.Welrator.Lang.FLD.TextLad.DOLInternal.Parser.DomainObjects;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Lang.Model.Blocks;
    using Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.UpdateEnEnoVisibleFlag.Current;

    internal class TextLadFldNetworkCreator : ITextLadFldNetworkCreator
    {
        /// <summary>
        /// All UId maps are built before the exchange opens, because each creator writes elements
        /// under the UIds fixed here. The errorFeedback returned to the caller is the object CopyTo
        /// fills, which is also shared with every decorator.
        /// </summary>
        public IFLDNet CreateFLDNetwork(ICompileUnit compileUnit, ITextLadNetwork ladNetwork, XmlNodeList resXmlNodelist, out IErrorFeedback errorFeedback)
        {
            IFLDNet fldNet = GetNewFLDNet(compileUnit);
            Dictionary<ILabel, int> labelToUIdMapping = MapUIdsForLabels(ladNetwork, fldNet);
            Dictionary<IPart, int> partToUIdMapping = MapUIdsForParts(ladNetwork, fldNet);
            Dictionary<ICallPart, int> callPartToUIdMapping = MapUIdsForCallParts(ladNetwork, fldNet);
            Dictionary<IInstructionPart, int> instructionPartToUIdMapping = MapUIdsForInstructionParts(ladNetwork, fldNet);
            Dictionary<IOperandReference, int> referenceToUIdMapping = MapUIdsForReferences(ladNetwork, fldNet);

            // The object returned here is the outermost decorator, so every element written below
            // passes through all three wrappers before reaching the copy target.
            IExchangeFLDContentCurrent exContent = GetExchangeFLDContentCurrent(fldNet, compileUnit, out errorFeedback);

            var net = exContent.AddNet();
            net.AddLang(compileUnit.ProgrammingLanguage);
            net.AddRouted(true);

            ITextLadElementProvider elementProvider = new TextLadElementProvider();
            elementProvider.CreatePartsCreator(net).CreateParts(partToUIdMapping, compileUnit, resXmlNodelist);
            elementProvider.CreateLabelsCreator(net).CreateLabels(labelToUIdMapping, compileUnit);
            elementProvider.CreateReferencesCreator(net).CreateReferences(referenceToUIdMapping, compileUnit);
            elementProvider.CreateCallPartsCreator(net, fldNet).CreateCallParts(callPartToUIdMapping, compileUnit, resXmlNodelist);
            elementProvider.CreateInstructionPartsCreator(net, fldNet).CreateInstructionParts(instructionPartToUIdMapping, compileUnit, resXmlNodelist);
            // Wires must be created after every element they can connect. They resolve endpoints
            // through the part, reference, call part and instruction part maps. The label map is
            // not passed.
            elementProvider.CreateWiresCreator(net, fldNet).CreateWires(ladNetwork.Wires, partToUIdMapping, referenceToUIdMapping, callPartToUIdMapping, instructionPartToUIdMapping);
            // The unconnected-connection check is set to CheckPosition.AfterDone, so Done must
            // follow the final write for that check to see the complete net.
            exContent.Done();

            return fldNet;
        }

        private IFLDNet GetNewFLDNet(ICompileUnit compileUnit)
        {
            // The net is always created as FLD, whatever language the compile unit reports. That
            // language is converted to its block-handling form here.
            return new Net(compileUnit, ProgrammingLanguage.FLD.ToBlockHandlingLanguage(), null, null);
        }

        private Dictionary<IPart, int> MapUIdsForParts(ITextLadNetwork ladNetwork, IFLDNet fldNet)
        {
            // ToDictionary throws an ArgumentException if the same part appears twice in the
            // sequence. GetUId runs once per element, so every entry gets its own call. The other
            // Map methods follow the same pattern.
            return ladNetwork.Parts.ToDictionary(part => part, part => GetUId(fldNet));
        }

        private Dictionary<ICallPart, int> MapUIdsForCallParts(ITextLadNetwork ladNetwork, IFLDNet fldNet)
        {
            return ladNetwork.CallParts.ToDictionary(callPart => callPart, callPart => GetUId(fldNet));
        }

        private Dictionary<IOperandReference, int> MapUIdsForReferences(ITextLadNetwork ladNetwork, IFLDNet fldNet)
        {
            return ladNetwork.References.ToDictionary(reference => reference, reference => GetUId(fldNet));
        }

        private Dictionary<ILabel, int> MapUIdsForLabels(ITextLadNetwork ladNetwork, IFLDNet fldNet)
        {
            return ladNetwork.Labels.ToDictionary(label => label, label => GetUId(fldNet));
        }

        private Dictionary<IInstructionPart, int> MapUIdsForInstructionParts(ITextLadNetwork ladNetwork, IFLDNet fldNet)
        {
            return ladNetwork.InstructionParts.ToDictionary(instructionPart => instructionPart, instructionPart => GetUId(fldNet));
        }

        // requires: fldNet is a valid FLDNetwork
        private int GetUId(IFLDNet fldNet)
        {
            // Delegates to the shared singleton helper, so UId allocation for the net is handled
            // in one place.
            return TextLadNetworkCreationHelper.Instance.GetUId(fldNet);
        }

        private IExchangeFLDContentCurrent GetExchangeFLDContentCurrent(IFLDNet fldNet, ICompileUnit compileUnit, out IErrorFeedback errorFeedback)
        {
            // Variables are cleared before the copy so that data from an earlier import does not
            // carry into this one.
            PrepareForNewData(fldNet);
            IExchangeFLDContentCurrent exContent = fldNet.Serialization.CopyTo(GetXmlVersionForWrite(fldNet), SerializationSzenario.TextFLD, out errorFeedback);

            // Each decorator wraps the previous exchange, and the last one assigned becomes the
            // outermost.
            exContent = new FLDCheckUnconnectedConnections(
                CheckPosition.AfterDone, fldNet, exContent, errorFeedback, SerializationSzenario.TextFLD);

            exContent = new FLDMoveTempValuesFromPartToIInstrCurrent(errorFeedback, exContent, fldNet.Dependency.IdentManager, compileUnit, SerializationSzenario.TextFLD);

            // need to update en/eno visible flag on each import is necessary, since user could switch block language between save and import
            exContent = new FLDUpdateEnEnoVisibleFlagCurrent(exContent, errorFeedback, SerializationSzenario.TextFLD, fldNet.Dependency.IdentManager);

            return exContent;
        }

        private void PrepareForNewData(IFLDNet fldNet)
        {
            fldNet.ClearVariables();
            ICompilerSettings compilerSettings = fldNet.Dependency.Parent.GetCompilerSettings();
            // Compiler settings are reset to the FLD setup and written back only when the check
            // fails. When they already pass, nothing is rewritten.
            if (!CompilerSettingsFLD.CheckFLDCompilerSettings(compilerSettings))
            {
                CompilerSettingsFLD.SetupFLDCompilerSettings(compilerSettings);
                compilerSettings.WriteXml();
            }
        }

        private System.Version GetXmlVersionForWrite(IFLDNet fldNet)
        {
            // Falls back to the V14 XML version when the net has no feature set or that set
            // returns a null version.
            return fldNet.Dependency.FLGFeatureSet?.GetXmlVersion() ?? XmlStringsV14.Values.Version_V14;
        }
    }
}
