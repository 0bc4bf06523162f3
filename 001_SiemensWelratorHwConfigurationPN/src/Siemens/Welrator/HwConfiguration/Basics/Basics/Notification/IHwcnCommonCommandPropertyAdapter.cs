namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    public interface IHwcnCommonCommandPropertyAdapter
    {
        /// <summary>The container heard the adapter's hardware object changed.</summary>
        void NotifyPropertyChange();
    }
}
