/*
 * Pairs a sequence network with a localized title and a localized alarm text, which can also be
 * fetched as core-text objects; step supervisions and interlocks are exposed in this shape.
 */
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public interface IAlarmSupportingLanguageModule
    {
        IDictionary<CultureInfo, string> Title { get; set; }

        ISequenceNetwork LanguageModule { get; }

        IDictionary<CultureInfo, string> AlarmText { get; set; }

        ICoreText GetAlarmTextAsCoreText();

        ICoreTextDataAccess GetAlarmTextAsCoreTextDataAccess();
    }
}
