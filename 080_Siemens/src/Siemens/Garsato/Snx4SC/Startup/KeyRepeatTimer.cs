using System;
using System.Windows.Forms;

using System.Security.Permissions;


namespace Siemens.Garsato.Snx4SC.Startup {
	/// <summary>
	/// <para>Monitors keypress repeats and controls so that initial repeats never happen
	/// at shorter than 250ms interval, regardless of the incoming speed, and then
	/// accepts repeats at the incoming interval once all stages have passed</para>
	/// </summary>
	internal class KeyRepeatTimer {
		/// <summary>
		/// Intervals in milliseconds; the index advances each time a repeat passes the test.
		/// </summary>
		private int[] intervals = { 250, 250, 250, 250, 250 };

		/// <summary>
		/// Index of current interval.
		/// </summary>
		private int intervalIdx = -1;

		/// <summary>
		/// Previously encountered tick count.
		/// </summary>
		/// <remarks>This value is always set on success.</remarks>
		private int tickCount;

		/// <summary>
		/// Stores key of previous event to register new events that change the key.
		/// </summary>
		private Keys lastKey;


		/// <summary>
		/// Get state of the timer, and update it
		/// </summary>
		/// <param name="args">Key event to test</param>
		/// <returns><c>true</c> if repeat is acceptable, <c>false</c> if not</returns>
		internal bool TestKeyRepeat(KeyEventArgs args) {

			if (args == null)
				throw new ArgumentNullException("args", "must not be null");
			bool probably = true;

			// The first event after construction or Reset always passes without reading tickCount.
			if (intervalIdx < 0) {
				intervalIdx = 0;
				probably = true;
			} else if (intervalIdx < intervals.Length) {
				// The test is strict, so a gap of exactly 250 ms is rejected. Once five repeats
				// have passed, intervalIdx equals intervals.Length and every event is accepted.
				if (ElapsedTime(System.Environment.TickCount) > intervals[intervalIdx]) {
					intervalIdx++;
				} else if (lastKey != args.KeyCode) {
					// A key change passes and restarts the timing but does not advance the stage.
					probably = true; // if the key was changed, we could have continious key press for A and B. There is no need in filtering B
				}
				else {
					probably = false;
				}
			}

			lastKey = args.KeyCode; // Save lastKey
			
			// tickCount moves only on accepted events, so rejected repeats never push the window
			// out. For example, with an accept at 1000 and rejects at 1100 and 1200, the event at
			// 1251 passes because 251 > 250.
			if (probably)
				tickCount = System.Environment.TickCount;
			return probably;
		}

		/// <summary>
		/// Reset the interval controller
		/// </summary>
		internal void Reset() {
			tickCount = 0;
			intervalIdx = -1;
			lastKey = Keys.None;
		}

	 

		/// <summary>
		/// Calculate the elapsed duration since last correct repeat
		/// </summary>
		/// <param name="ticks">value from System.Environment.TickCount</param>
		/// <returns>Time in milliseconds</returns>
		private int ElapsedTime(int ticks) {
			int retval = ticks - tickCount;
			// A negative difference is treated as TickCount having wrapped past int.MaxValue.
			if (retval < 0) { //handling tickCount overflow
				retval = (int.MaxValue - tickCount + 1) + ticks;
			}
			return retval;
		}
	}
}
