namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER
{
    public interface IInstanceDBCallIdentDataAccess
    {
        /// <summary>Whether the called instance is a multi-instance (as the signature's call infos of 053 and 054 ask it).</summary>
        bool IsMultiInstAccess { get; }
    }
}
