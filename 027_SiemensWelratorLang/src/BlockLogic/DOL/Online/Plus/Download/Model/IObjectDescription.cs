using Siemens.Automation.Basics;
using Siemens.Automation.OMSPlus.Managed;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLExternal;
using System;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.Download.Model
{
    /// <summary>
    /// Describes the main properties of a PLC object
    /// </summary>
    public interface IObjectDescription : IEquatable<IObjectDescription>
    {
        /// <summary>
        /// The symbolic name of the PLC object
        /// </summary>
        string Name { get; }

        /// <summary>
        /// The identifier name of the PLC object
        /// </summary>
        OnlineID Id { get; set; }
    }
}
