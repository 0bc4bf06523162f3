/*
 * Notification callbacks that the storage receives through IVarTableStorage.SetTableNotifier,
 * covering ids, target, modify time, layout, changes, deletion and read-only state.
 */
using Siemens.Automation.Core;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling
{
	internal interface INotifyTable
	{
		void NotifyVatIdManagerChanged();
		void NotifyTargetObjectChanged();
        void NotifyModifyTimeChanges();
        void NotifyVarTableLayoutChanged(CoreXmlBlob newLayout);
		void NotifyChangedEvent(VarTableEventArgs args);
		void NotifyObjectDeletedEvent(VarTableEventArgs args);
		void NotifyReadOnlyChange();
	}
}
