/*
 * Cache from core objects to failsafe objects: Register stores a pair, TryGetValidObject looks one
 * up through its out parameter, Remove drops by ObjectId and Clear empties it.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache
{
	internal interface IFailsafeObjectCache : System.IDisposable
	{
		void Clear();
		void Remove(ObjectId id);
		bool TryGetValidObject(ICoreObject coreObject, out IFObject result);
		void Register(IFObject failsafeObject, ICoreObject coreObject);
	}
}
