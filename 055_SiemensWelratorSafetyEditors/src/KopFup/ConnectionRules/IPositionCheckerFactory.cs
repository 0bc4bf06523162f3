/*
 * Contract that creates the position checker for one programming language.
 */
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.Safety.Editors.KopFup.ConnectionRules
{
    internal interface IPositionCheckerFactory
    {
        IPositionChecker Create(ProgrammingLanguage language);
    }
}
