namespace Siemens.Welrator.HwConfiguration.Basics.Basics.Actions
{
    public delegate bool IsValidCallback(PropertyAdapterBase info);
}
