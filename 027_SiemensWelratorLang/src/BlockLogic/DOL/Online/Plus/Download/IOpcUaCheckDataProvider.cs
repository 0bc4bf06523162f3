using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.UoHw.Toolbox.OpcUa;
using Siemens.Welrator.UoHw.Toolbox.SoftwareUnit;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download
{
    /// <summary>
    /// Provides all the values and methods that are required for the OpcUa download checks.
    /// </summary>
    internal interface IOpcUaCheckDataProvider
    {
        /// <summary>
        /// Gets the data that is required for the opc ua checks.
        /// </summary>
        IOpcUaCheckData GetOpcUaCheckData();
    }
}
