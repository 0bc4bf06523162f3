/*
 * Holds an alarm text, both as one string and per culture, plus flags that choose which CPU, block
 * and instance names or numbers and step-specific text are displayed with it; two getters return
 * the text as core-text objects.
 */
using System.Collections.Generic;
using System.Globalization;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.GraphBlockLogic.DomainModelElements
{
    public interface IAlarmSettings
    {
        string AlarmText { get; set; }

        IDictionary<CultureInfo, string> AlarmTexts { get; set; }

        bool DisplayCpuName { get; set; }

        bool DisplayFBName { get; set; }

        bool DisplayFBNumber { get; set; }

        bool DisplayInstanceDBName { get; set; }

        bool DisplayInstanceDBNumber { get; set; }

        bool DisplayStepSpecificText { get; set; }

        ICoreText GetAlarmTextAsCoreText();

        ICoreTextDataAccess GetAlarmTextAsCoreTextDataAccess();
    }
}
