namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.SystemData.Xdb
{
    /// <summary>
    /// Receives the messages of a system data (XDB) generation.
    /// </summary>
    public interface ISystemDataFeedback
    {
    }
}
