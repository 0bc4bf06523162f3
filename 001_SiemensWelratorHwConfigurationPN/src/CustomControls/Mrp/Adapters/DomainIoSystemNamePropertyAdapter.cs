using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Mrp.Adapters
{
    /// <summary>
    /// Represents the <see cref="DomainIoSystemNamePropertyAdapter"/> type, which provides properties that are used while rendering
    /// a label in a mrp Io system grid.
    /// </summary>
    internal class DomainIoSystemNamePropertyAdapter : PnIoCommonCommandBaseAdapter
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DomainIoSystemNamePropertyAdapter" /> class.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="hardwareObject">The hardware object.</param>
        public DomainIoSystemNamePropertyAdapter(CommonInterface.IHwcnCommonCommandPropertyContainer owner,
                                                 string propertyName,
                                                 Automation.ObjectFrame.ICoreObject hardwareObject)
            : base(owner, propertyName, hardwareObject)
        {
            // With the action support service detached, this cell shows only a name label and
            // offers no command action.
            DetachService(typeof(CommonInterface.IHwcnCommonCommandActionSupport));
        }

        #endregion
    }
}
