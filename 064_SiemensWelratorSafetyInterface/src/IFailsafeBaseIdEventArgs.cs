using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Provides data for the <code>IObservableProperties.PropertyChanged</code> event of failsafe.
    /// </summary>
    public interface IFailsafeBaseIdEventArgs
    {
        #region Public Properties

        /// <summary>
        /// Gets the causing object id.
        /// </summary>
        /// <value>
        /// The causing object id.
        /// </value>
        ObjectId CausingObjectId { get; }

        #endregion
    }
}
