/*
 * Extension helpers for IWorkingContext. They load a DLC by id, or load one by interface type
 * through the DLC manager helper, and they test the application id for the system library create
 * and merge cases.
 */
using Siemens.Automation.Basics;
using System;
namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.Extensions {
	internal static class IWorkingContextExtensions {
		public static T GetRequiredDlc<T>(this IWorkingContext workingContext, string dlcId) where T : class {
			if (workingContext == null) {
				throw new ArgumentNullException("workingContext");
			}
			// An empty id is reported with an ArgumentNullException as well.
			if (string.IsNullOrEmpty(dlcId)) {
				throw new ArgumentNullException("dlcId");
			}
			IDlc dlc = workingContext.DlcManager.Load(dlcId, true);
			// The explicit cast throws InvalidCastException when the loaded DLC is not a T. A null
			// DLC stays null and is caught by the check below.
			T result = (T)dlc;
			if (result == null) {
				throw new System.InvalidOperationException("Failed to load a DLC for DlcID " + dlcId + "!");
			}
			return result;
		}
		public static T GetRequiredDlc<T>(this IWorkingContext workingContext) where T : class {
			if (workingContext == null) {
				throw new ArgumentNullException("workingContext");
			}
			return workingContext.DlcManager.GetRequiredDlc<T>();
		}
		public static bool IsSystemLibraryCreationOrMergeContext(this IWorkingContext workingContext) {
			// True when the application id is either "CreateSysLib" or "MergeSysLib"; the
			// comparison is case-sensitive.
			return (string)workingContext.ApplicationId == "CreateSysLib" || (string)workingContext.ApplicationId == "MergeSysLib";
		}
	}
}
