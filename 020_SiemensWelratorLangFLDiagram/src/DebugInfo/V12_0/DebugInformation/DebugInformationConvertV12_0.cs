namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation
{
    using System;
    using Siemens.Welrator.Lang.CodeGenClassic.DOLInternal;

    /// <summary>
    /// Handles the conversion from debug info V12_0 to current interface.
    /// </summary>
    class DebugInformationConvertV12_0 : DebugInformationConvertBase, IDebugInformationConvert
    {
        /// <summary>
        /// The default Constructor.
        /// </summary>
        public DebugInformationConvertV12_0()
        {
        }

        /// <summary>
        /// Returns the RefID XML attribute name
        /// </summary>
        protected override String GetXmlAttributeRefId()
        {
            // This is the attribute name that the base conversion uses to read the reference id,
            // and it matches what CallParameterClassicRefAddressV12_0 writes.
            return "RefId";
        }
    }
}
