/*
 * Offers the same registration calls and deletion event as IFomNotificationService, without
 * HandlesCoreObject or PersistenceClosed.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.Common.FailsafeNotification;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache.FactoryNotification
{
	internal interface IFomNotificationServiceHolder
	{
		void RegisterCoreObject(ICoreObject coreObject);
		void UnregisterCoreObject(ObjectId objectId);

		event EventHandler<ChangeOccuredEventArgs> ObjectIdsDeleted;
	}
}
