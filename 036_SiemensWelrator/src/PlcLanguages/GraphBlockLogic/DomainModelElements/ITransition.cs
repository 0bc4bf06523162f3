using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    /// <summary>
    /// A transition whose condition is one network.
    /// </summary>
    public interface ITransition : IConnectable
    {
        int Number { get; }
        string Name { get; }
        /// <summary>
        /// Gets/sets the multilingual transition name dictionary.
        /// </summary>
        /// <returns>The transition name values in all languages as dictionary. Key is culture info, value is transition name.</returns>
        IDictionary<CultureInfo, string> MultilingualName { get; set; }

        CoreTextAttribute MultilingualNameCoreTextAttribute { get; }

        bool IsMissingTransition { get; }

        IDictionary<CultureInfo, string> Comment { get; set; }

        /// <summary>
        /// Its network holds the transition's condition logic.
        /// </summary>
        ISequenceNetwork Condition { get; }
    }
}
