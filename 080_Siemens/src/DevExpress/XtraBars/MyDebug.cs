/*
 * Debug helper that writes text to the Windows debugger output through OutputDebugString. It times
 * operations with Environment.TickCount, in milliseconds. A static counter numbers lines across
 * all instances.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace DevExpress.XtraBars {
	public class MyDebug {
		[DllImport("KERNEL32.dll", EntryPoint="OutputDebugString")]
		public static extern void OutputDebugString(string lpOutputString);

		static int row = 1;
		int ticks;
		public void StartProfile() {
			this.ticks = Environment.TickCount;
		}
		public void EndProfile(string title) {
			// ticks is overwritten with the elapsed time, so each EndProfile needs its own
			// StartProfile.
			this.ticks = Environment.TickCount - this.ticks;
			WriteString("OP '" + title + "', time: " + this.ticks.ToString());
		}
		public void Write(string str, bool printRow) {
			if(printRow) {
				OutputDebugString((row++).ToString() + "." + str);
			}
			else {
				OutputDebugString(str);
			}
		}
		public void Write(string str) {
			this.Write(str, true);
		}
		public void WriteString(string str) {
			this.Write(str + "\n");
		}
		public void PrintStackTrace(int depth) {
			WriteString("***************************");
			StackTrace trace1 = new StackTrace(true);
			for(int frameIndex = 0; frameIndex < trace1.FrameCount; frameIndex++) {
				// A depth of -1 prints all frames; otherwise frames 0 through depth are printed,
				// so depth 2 prints three frames, starting with this method.
				if((depth != -1) && (frameIndex > depth)) {
					break;
				}
				StackFrame frame1 = trace1.GetFrame(frameIndex);
				Write(string.Format("{0} Line: {1} ({2})", frame1.GetMethod(), frame1.GetFileLineNumber(), frame1.GetFileName()), false);
				Write("\n", false);
			}
		}
		public string GetEnumString(object obj) {
			return obj.GetType().GetMembers()[1 + Convert.ToInt32(obj.ToString())].Name;
		}
	}
}
