/*
 * Two independent settable flags mark a state as initial, exit, both or neither.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities
{
  internal interface IDBState
  {
    bool IsInitialState { get; set; }

    bool IsExitState { get; set; }
    }
}
