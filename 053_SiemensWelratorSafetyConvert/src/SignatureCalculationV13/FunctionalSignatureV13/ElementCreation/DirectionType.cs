/*
 * Public direction kinds for element creation, separate from the LibAccess DirectionType of the
 * same name; Undefined is the last value.
 */
namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    public enum DirectionType
    {
        AllIn,
        AllOut,
        SingleDirectionIn,
        SingleDirectionOut,
        BiDirectionIn,
        BiDirectionOut,
        Undefined
    }
}
