/*
 * Immutable pair of X and Y coordinates, set once in the constructor and exposed read-only.
 */
namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.MasterSecret.View.PasswordDialog
{
    class ContentLayoutDetails
    {
        internal double X { get; }
        internal double Y { get; }
        
        internal ContentLayoutDetails(double x, double y)
        {
            X = x;
            Y = y;
        }
    }
}
