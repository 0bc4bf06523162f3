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

    /// <summary>
    /// A child of no further kind has nothing to visit; groups and operations visit themselves.
    /// </summary>
    public virtual void Accept<TIn, TResult>(IExpectationVistor<TIn, TResult> visitor, TIn data)
    {
    }
  }
}
