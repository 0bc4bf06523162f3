namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
  /// <summary>
  /// Has no state of its own and serves only as a concrete IGroupChild.
  /// </summary>
  public class GroupChild : IGroupChild
  {
    #region Constructors

    public GroupChild()
    {
    }

    #endregion
  }
}
