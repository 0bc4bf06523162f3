using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    /// <summary>
    /// A step with its supervisions, interlocks and actions; both times are strings.
    /// </summary>
    public interface IStep : IConnectable, IContainCoreText
    {
        int Number { get; }

        string Name { get; }

        /// <summary>
        /// Gets/sets the multilingual step name dictionary.
        /// </summary>
        /// <returns>The step name values in all languages as dictionary. Key is culture info, value is step name.</returns>
        IDictionary<CultureInfo, string> MultilingualName { get; set; }

        CoreTextAttribute MultilingualNameCoreTextAttribute { get; }

        string WarningTime { get; }

        string MaxStepTime { get; }

        bool IsMissingStep { get; }

        IDictionary<CultureInfo, string> Comment { get; set; }

        /// <summary>
        /// The only settable flag here, marking the step as initial.
        /// </summary>
        bool IsInitial { get; set; }

        IList<IAlarmSupportingLanguageModule> Supervisions { get; }

        IList<IAlarmSupportingLanguageModule> Interlocks { get; }

        IActionList ActionList { get; }

        IAlarmSupportingLanguageModule AppendSupervision(NetworkLanguageType networkLanguage);

        IAlarmSupportingLanguageModule AppendInterlock(NetworkLanguageType networkLanguage);
    }
}
