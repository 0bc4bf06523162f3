/*
 * Answers yes-or-no questions about an FLD node in a failsafe context. It tells whether the node
 * is allowed, whether it is a failsafe programming element, and whether it is a failsafe timer,
 * counter or CTUD counter.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;

namespace Siemens.Welrator.Lang.FLDiagram.InitialValuesAcquisition.ProDiag.Interfaces
{
  internal interface IAllowedProDiagFailsafeLanguageElementChecker
  {
    bool IsAllowedFailsafeLanguageElement(IFLDNode node);
    bool IsFailsafeProgrammingLanguageElement(IFLDNode node);
    bool IsFailsafeTimerElement(IFLDNode node);
    bool IsFailsafeCounterElement(IFLDNode node);
    bool IsFailsafeCounterCTUD(IFLDNode node);
  }
}
