namespace Siemens.Welrator.Safety.Interface.SignatureService.FunctionalSignature.Entities.FOM
{
  /// <summary>
  /// V0 is -1 so that it stays distinct from Undefined, which is zero.
  /// </summary>
  public enum KnowHowProtectedFunctionalSignatureDataVersion
  {
    Undefined = 0,
    V0 = -1,
    V1 = 1,
    V2 = 2,
    V3 = 3,
    Latest = V3,
    // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
    UNDEFINED = Undefined,
    VERSION_1st = 4,
}
}
