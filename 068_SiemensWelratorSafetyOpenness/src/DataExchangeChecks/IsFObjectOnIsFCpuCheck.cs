using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Openness.DataExchangeChecks
{
    /// <summary>
    /// This class checks whether a FSystem object is located on a FSystem CPU.
    /// </summary>
    internal class IsFObjectOnIsFCpuCheck : IOpnsDataExchangeCheck
    {
        #region members

        private readonly IHasUnspecificCpu m_HasUnspecific;

        #endregion

        #region Constructor
        
        public IsFObjectOnIsFCpuCheck(IHasUnspecificCpu hasUnspecificCpu)
        {
            m_HasUnspecific = hasUnspecificCpu;
        }
        #endregion
        #region interface implementation

        /// <summary>
        /// This is allowed only when the object's CPU is a failsafe CPU, so a null CPU is not
        /// allowed.
        /// </summary>
        public bool IsAllowed => m_HasUnspecific.Cpu is IFCpu;

        #endregion
    }
}
