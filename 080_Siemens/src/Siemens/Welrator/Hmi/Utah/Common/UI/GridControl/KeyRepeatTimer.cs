using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;

/// <summary>
/// accelerates (user-defined) consecutive cursor moves
/// </summary>
class KeyRepeatTimer {
  /// <summary>
  /// accelerator according to index
  /// </summary>
  int intervalIdx = -1;

  /// <summary>
  /// tickCount - defines accelerator multiplier
  /// range [ms]
  /// </summary>
  int[] intervals = [ 250, 250, 250, 250, 250 ];

  /// <summary>
  /// Last recorded tickCount
  /// </summary>
  int tickCount;

  /// <summary>
  /// probe last key
  /// </summary>
  Keys lastKey;

  /// <summary>
  /// test if a key reached threshold will produce a new ticket
  /// </summary>
  /// <returns>true if key is repeated</returns>
  internal bool TestKeyRepeat(KeyEventArgs args) {

    if (args is null) {
      throw new ArgumentNullException(nameof(args), "must not be null");
    }
    var ret = true;

    // The first key after Reset is always accepted and starts the interval sequence.
    if (intervalIdx < 0) {
      intervalIdx = 0;
    } else if (intervalIdx < intervals.Length) {
      // While the index is below the array length, a key only passes if the interval has elapsed
      // or the key differs from the last one. Once the index passes the end, every key passes.
      if (ElapsedTime(Environment.TickCount) > intervals[intervalIdx]) {
        intervalIdx++;
      } else {
        if (lastKey != args.KeyCode) {
          ret = true;
        } else {
          ret = false;
        }
      }
    }
    lastKey = args.KeyCode;
    // The reference time only moves on an accepted key, so rejected repeats do not extend the
    // wait.
    if (ret) {
      tickCount = Environment.TickCount;
    }
    return ret;
  }

  /// <summary>
  /// reset variables on mouse moves
  /// </summary>
  internal void Reset() {
    this.tickCount = 0;
    this.intervalIdx = -1;
    this.lastKey = 0;
  }

  /// <summary>
  /// calculate elapsed time since tickCount
  /// </summary>
  private int ElapsedTime(int ticks) {
    var ret = ticks - tickCount;
    if (ret < 0) {
      // Handles TickCount wrapping past int.MaxValue to a negative value.
      ret = int.MaxValue - tickCount + 1 + ticks;
    }
    return ret;
  }
}
