namespace Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper
{
    public delegate void BLPropertyChangedEventHandler<T>(object sender, BLPropertyChangedEventArgs<T> e);
}
