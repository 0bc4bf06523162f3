using System;
using System.Collections;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>SYSTEM: what the managers do with their objects from inside: children, open references, device defaults.</summary>
	public interface IInternalObjectAccess
	{
		IList GetChildren(Type childType, IHmiObjectMemberSelector memberSelector, bool returnBase, bool load);

		void TakeOverOpenReference(IHmiObject deletedObject, bool ignoreUniqueNames);

		void SetDeviceDefaults(Type deviceType, Type subType);
	}
}
