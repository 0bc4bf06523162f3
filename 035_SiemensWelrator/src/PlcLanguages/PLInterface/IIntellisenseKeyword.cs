using System.Drawing;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.PLInterface
{
    /// <summary>
    /// Intellisense (Code completion) keyword entry.
    /// </summary>
    [PublicUse]
    public interface IIntellisenseKeyword
    {
        /// <summary>
        /// Short name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Information.
        /// </summary>
        string Information { get; }

        /// <summary>
        /// Icon.
        /// </summary>
        Image Icon { get; }
    }
}
