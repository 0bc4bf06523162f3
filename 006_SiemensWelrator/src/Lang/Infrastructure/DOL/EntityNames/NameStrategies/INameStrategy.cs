/*
 * Declares a single method that yields a name as a MultiLanguageString.
 */
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Lang.Infrastructure.DOL.EntityNames.NameStrategies
{
    internal interface INameStrategy
    {
        MultiLanguageString GetName();
    }
}
