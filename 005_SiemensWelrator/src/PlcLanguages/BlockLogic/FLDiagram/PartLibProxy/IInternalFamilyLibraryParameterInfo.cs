using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram;
using Siemens.Welrator.PlcLanguages.PLInterface;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy
{
    /// <summary>
    /// An internal family object's field describing a library's parameter(as seen in the Part Library editor and emitted from 
    /// Part Library Editor > Save As > Improved FLD).
    /// 
    /// FLGUCTEngineering.cs(AddLibraryObject method) and FLGGateGenerator utilize the produced instance of this
    /// type, using it to produce compile time prepared source code which is used for code generation. This should be kept
    /// in mind when adding any new data field.
    /// </summary>
    public interface IInternalFamilyLibraryParameterInfo : ILibraryParameterInfo
    {
        /// <summary>
        /// The direction of the parameter.
        /// </summary>
        PinDirection PinDirection { get; }

        /// <summary>
        /// The cardinality of the parameter. 
        /// 
        /// May only be filled by content part libs.
        /// </summary>
        string Cardinality { get; }

        /// <summary>
        /// Additional code generation information.
        /// 
        /// Key | Value
        /// PLCArray   | IDB<S7_LibInfo'V1.PLCArray[1||2||3]>.useLib   /  BrivoBexHintGenerator2<>.GEN   / <EXT1>ChooseXOP<>.GEN   / AwlLibCallGateGen<>.GEN
        /// HelpParameter	| IDB<S7_LibInfo'V1.HelpParameter[0||1||2]>.useLib   / <EXT3>AnswerHelpParameter<>.GEN
        /// Name	| S7_LibInfo'V1.Name   / <EXT3>AnswerName<IDB<S7_LibInfo'V1.GSM>>.GEN
        /// AWLName	| <EXT3>AnswerName<IEC{Timer|Counter|TOD}>.GEN
        /// Function	| IDB<S7_LibInfo'V1.Function[1||2||3]>.funcEna
        /// ListType	| IDB<S7_LibInfo'V1.ListType[1||2||3]>.listType
        /// ExtraChecks	| <EXT2>PtrPassType_LIB<>.GEN
        /// CycBehavior	| IDB<S7_LibInfo'V1.CycBehavior[1||2||3]>.cycBehavior
        /// SM1028NumExceptions	| IDB<S7_SystemLibrary'V2.LibED28.NumExceptions>.eda
        /// FirmwareVersion	| <EXT4>TestFirmware<>.GEN
        /// ChangeHelpFile	| <EXT5>ChangeHelpFile<IDB<S7_LibInfo'V1.GSM>>.GEN
        /// CommentExtensions	| <EXT5>AddCommentExtensions<>.GEN
        /// CommentExtensions_KOP	| <EXT5>AddCommentExtensions_KOP<>.GEN
        /// CommentExtensions_FUP	| <EXT5>AddCommentExtensions_FUP<>.GEN
        /// CommentExtensions_MC7	| <EXT5>AddCommentExtensions_MC7<>.GEN
        /// CrossrefExt	| <EXT5>CrossrefExt<>.GEN
        /// </summary>
        IDictionary<string, string> CodeGeneration { get; }

        /// <summary>
        /// The crossreference access kind
        /// </summary>
        CrossRefAccessKind? AccessKind { get; }
    }   
}
