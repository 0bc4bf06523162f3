/*
 * Two settable flags that mark a DB state as an initial state, an exit state, or both.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities
{
    internal interface IDBState
    {
        bool IsInitialState { get; set; }

        bool IsExitState { get; set; }
    }
}
