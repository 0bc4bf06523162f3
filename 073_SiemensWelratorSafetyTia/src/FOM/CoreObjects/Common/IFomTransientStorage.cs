/*
 * Stores property values by object id and property name, read back through a try-get.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Common
{
	internal interface IFomTransientStorage
	{
		void SetPropertyValue(ObjectId objectId, string propertyName, object propertyValue);
		bool TryGetPropertyValue(ObjectId objectId, string propertyName, out object propertyValue);
	}
}
