namespace Siemens.Welrator.Safety.Interface.SafetyClient
{
  /// <summary>
  /// Explicit numbers identify each value; the four signatures are 32-bit, the two HWCC entries
  /// carry no size note.
  /// </summary>
  public enum SafetySoftwareInformationDataParameters
  {
    OverallSignature = 1, // 32bit
    SoftwareSignature = 2, // 32bit
    HardwareSignature = 3, // 32bit
    CommunicationAdressSignature = 4, // 32bit
    HWCCActual = 5,
    HWCCExpected = 6,
    // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
    FcABonsa = 7,
    FuHwSigna = 8,
    FuSaSigna = 9,
    FuSwSigna = 10,
    HWCCActu = 11,
    HWCCExpe = 12,
}
}
