/*
 * Accepts autotest text, id and window handle through setters that keep nothing.
 */
namespace Siemens.Welrator.Hmi.Utah.Common.UI.Controls {
    using System;

	public class TestInfoHolder {
		public string TestInfoText {
			set {}
		}
		public string AutotestId {
			set { }
		}
		public IntPtr Handle {
			set { }
		}
	}
}
