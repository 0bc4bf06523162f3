using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// Identification deals with attaching extra informations to messages.
    /// </summary>
    [PublicUse]
    public interface IIdentification
    {
        /// <summary>
        /// Context identifier
        /// </summary>
        object ContextIdentifier { get; set; }

        /// <summary>
        /// Component identifier
        /// </summary>
        object ComponentIdentifier { get; set; }

        /// <summary>
        /// Control identifier
        /// </summary>
        object ControlIdentifier { get; set; }

        /// <summary>
        /// Data tag
        /// </summary>
        object DataTag { get; set; }

        /// <summary>
        /// Component location
        /// </summary>
        MultiLanguageString ComponentLocation { get; set; }
    }
}
