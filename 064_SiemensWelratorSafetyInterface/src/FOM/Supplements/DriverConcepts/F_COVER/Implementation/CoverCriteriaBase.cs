namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    public abstract class CoverCriteriaBase
    {
        /// <summary>
        /// The criteria a derived class stands for.
        /// </summary>
        protected abstract ICoverCriteria GetCoverCriteria();
    }
}
