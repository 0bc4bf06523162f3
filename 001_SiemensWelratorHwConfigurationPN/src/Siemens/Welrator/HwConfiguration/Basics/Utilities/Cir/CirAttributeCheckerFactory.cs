namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Cir
{
    /// <summary>Creates the check whether objects need the CiR (configuration in run) attributes.</summary>
    public class CirAttributeCheckerFactory
    {
        public CirAttributeChecker Create(CheckerType checkerType)
        {
            return new CirAttributeChecker(checkerType);
        }
    }
}
