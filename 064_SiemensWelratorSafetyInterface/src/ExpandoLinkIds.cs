namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// img:SLC628_35_All_07_Siemens.Welrator.Safety.CodedProtection/Program/InternalBaseId.png
    /// </summary>
    public class ExpandoLinkIds
    {
        /// <summary>
        /// Expando: FProgram and Flow(Safety) Block Parts $FBlock$FCtrlSm see img:SLC628_35_All_07_Siemens.Welrator.Safety.CodedProtection/Program/InternalBaseId.png Constant attribute on Expando AutoAdaptionBlock == true/EditorEventSinkSafetyFBlockPartDecorator.OnBlockUpdate
        /// </summary>
        public const string ExpandoLinkFProgramToGlobalContextAdaptionBlock = "ExpandoLinkFProgramToGlobalContextAdaptionBlock";
        /// <summary>
        /// Expando: FProgram and Flow(Safety) Block Parts $FBlock$FCtrlSm see img:SLC628_35_All_07_Siemens.Welrator.Safety.CodedProtection/Program/InternalBaseId.png
        /// </summary>
        public const string ExpandoLinkFProgramToFCtrlSmBlock = "ExpandoLinkFProgramToFCtrlSmBlock";
        /// <summary>
        ///  Expando Flow(Safety) Block Parts $FBlock$FCtrlSm see img:SLC628_35_All_07_Siemens.Welrator.Safety.CodedProtection/Program/InternalBaseId.png
        /// </summary>
        public const string ExpandoLinkFProgramToFCtrlBaseIdBlock = "ExpandoLinkFProgramToFCtrlBaseIdBlock";
    }
}
