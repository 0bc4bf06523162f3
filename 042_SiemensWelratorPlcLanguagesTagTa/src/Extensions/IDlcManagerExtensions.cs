/*
 * Loads the single DLC that implements interface T by asking the manager for DLCs registered under
 * the full name of T. GetRequiredDlc turns "none found" into an InvalidOperationException.
 * LoadDlcImpl does the loading and rewraps the error raised when more than one DLC matches.
 */
using Siemens.Automation.Basics;
using System;
using System.Linq;
namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.Extensions {
	internal static class IDlcManagerExtensions {
		public static T GetRequiredDlc<T>(this IDlcManager dlcManager) where T : class {
			if (dlcManager == null) {
				throw new ArgumentNullException("dlcManager");
			}
			System.Type interfaceType = typeof(T);
			T result = LoadDlcImpl<T>(dlcManager);
			if (result == null) {
				throw new System.InvalidOperationException("Failed to load a DLC for the interface specification " + interfaceType.FullName + "!");
			}
			return result;
		}
		/// <summary>
		/// When no filter is passed, a filter is built that holds only the full name of T as the
		/// interface id.
		/// </summary>
		private static T LoadDlcImpl<T>(IDlcManager dlcManager, DlcLoadFilter dlcLoadFilter = null) where T : class {
			if (dlcManager == null) {
				throw new ArgumentNullException("dlcManager");
			}
			System.Type interfaceType = typeof(T);
			if (dlcLoadFilter == null) {
				dlcLoadFilter = new DlcLoadFilter {
					InterfaceIds = new string[1]
					{
						interfaceType.FullName
					}
				};
			}
			IDlc[] dlcs = dlcManager.Load(dlcLoadFilter, loadOnlyMetaData: false);
			// No match gives null; GetRequiredDlc then reports it as an exception.
			if (dlcs == null || dlcs.Length == 0) {
				return null;
			}
			try {
				// SingleOrDefault throws InvalidOperationException when more than one DLC is
				// found, and that exception is rewrapped below. An InvalidCastException from Cast,
				// raised when a DLC is not a T, is not caught.
				return dlcs.Cast<T>().SingleOrDefault();
			}
			catch (System.InvalidOperationException ex) {
				throw new System.InvalidOperationException("Failed to load a DLC for the interface specification " + interfaceType.FullName + "!", ex);
			}
		}
	}
}
