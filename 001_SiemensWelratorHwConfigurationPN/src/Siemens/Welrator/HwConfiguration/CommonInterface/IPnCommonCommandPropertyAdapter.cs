namespace Siemens.Welrator.HwConfiguration.CommonInterface
{
    using System;

    /// <summary>
    /// A property adapter of a common-command grid that follows the changes of its hardware object
    /// once subscribed, and ends the subscription when disposed.
    /// </summary>
    public interface IPnCommonCommandPropertyAdapter : IDisposable
    {
        void InitializeObjectChangeSubscription();
    }
}
