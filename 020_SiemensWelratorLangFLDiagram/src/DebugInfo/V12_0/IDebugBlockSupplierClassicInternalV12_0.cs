namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0
{
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using System.Xml;

    /// <summary>
    /// Classic block supplier that also accepts the SAC of each statement and writes debug
    /// information together with its assembler code.
    /// </summary>
    internal interface IDebugBlockSupplierClassicInternalV12_0 : IDebugBlockSupplierClassic
    {
        #region interface methods
        /// <summary>
        /// the tool wants to set SAC for the last statement list element after the append
        /// </summary>
        void SetSACOfLastStatement(long sac, int length);

        /// <summary>
        /// write xml for debug information, because some debug informations needs to write back assembler code
        /// </summary>
        /// <param name="xmlWriter">the xml writer</param>
        /// <param name="identXml">the ident xml</param>
        void WriteXml(XmlWriter xmlWriter, string identXml);
        #endregion
    }
}
