namespace Siemens.Welrator.Safety.Openness
{
    /// <summary>
    /// Defines the interface for an openness update action
    /// </summary>
    public interface IOpnsUpdateAction
    {
        /// <summary>
        /// Does the update
        /// </summary>
        void DoUpdate();
    }
}
