namespace Siemens.Welrator.HwConfiguration.CommonInterface.Isochron
{
    public enum AlignmentStates
    {
    }
}
