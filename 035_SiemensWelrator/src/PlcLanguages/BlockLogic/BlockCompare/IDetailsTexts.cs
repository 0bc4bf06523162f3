using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.BlockCompare
{
    /// <summary>
    /// The details texts of the compared UDT
    /// </summary>
    [PublicUse]
    public interface IDetailsTexts
    {
        /// <summary>
        /// Returns the text for a branch (Standard / Safety) in the clientcontext of the plc
        /// </summary>
        MultiLanguageString this[ClientId clientId] { get; set;  }
    }

    /// <summary>
    /// Specifies the type of information to retrieve
    /// </summary>
    [PublicUse]
    public enum ClientId
    {
        /// <summary>
        /// Standard System
        /// </summary>
        Standard = 0,

        /// <summary>
        /// Safety System
        /// </summary>
        Safety,
        // The left and right clients of the safety program's compare (073), values of their own.
        LeftClient = 2,
        RightClient = 3,
    }
}
