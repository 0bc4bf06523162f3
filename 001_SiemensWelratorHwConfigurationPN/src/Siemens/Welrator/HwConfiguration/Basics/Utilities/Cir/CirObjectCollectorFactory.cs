namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.Cir
{
    /// <summary>Creates the collector of the objects that get the CiR (configuration in run) attributes.</summary>
    public class CirObjectCollectorFactory
    {
        public CirObjectCollector Create(CollectorType collectorType)
        {
            return new CirObjectCollector(collectorType);
        }
    }
}
