using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.ConsistencyCheck.ChangeListener.EventListener.FailsafeObjectListener.EventFilter
{
	/// <summary>
	/// Filter aspects for the sw unit: whether an F-object is reachable by the safety host.
	/// </summary>
	internal interface ISwUnitFilterAspects
    {

        /// <summary>
        /// Everything which is accessible by safety host (fsd...) should be acceptable (not equal OfflineOnly)
        /// Here no code or block logic
        /// </summary>
        bool IsObjectAccessibleBySafetyHost(IFObject fObject);


	}
}
