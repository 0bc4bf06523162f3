using System;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus.PlcContentInfo
{
  /// <summary>
  /// Wraps the given instance into a class which is able to respond after a specified timespan if the instance
  /// should be refreshed - expired.
  /// </summary>
  /// <typeparam name="T">Class type of the instance which is to be hold in time span related manner.</typeparam>
  internal abstract class TimeExpireObject<T>
    where T : class
  {
    #region Private Fields

    /// <summary>
    /// All times are UTC ticks, which avoids jumps from local time changes such as daylight saving.
    /// </summary>
    private readonly long m_TicksBeforeExpire;
    private readonly long m_InstanceCreationTimeTicks;
    private readonly T m_ObjectToExpire;

    #endregion

    #region Constructor/Destructor

    /// <summary>
    /// Default Constructor.
    /// </summary>
    /// <param name="objectToExpire">
    /// Instance which is to be observed. Must not be null.
    /// </param>
    /// <param name="millisecondsBeforeExpire">
    /// Defines in milliseconds the time that must pass for returning the "expired" state from the object.
    /// </param>
    public TimeExpireObject(T objectToExpire, int millisecondsBeforeExpire)
    {
      // Zero and negative durations are rejected, so an object cannot be expired from the start by
      // its settings.
      if (millisecondsBeforeExpire < 1)
      {
        throw new ArgumentException("The parameter value must be larger than 0!", "millisecondsBeforeExpire");
      }

      if (objectToExpire == null)
      {
        throw new ArgumentNullException("objectToExpire", "The parameter must not be NULL!");
      }

      this.m_ObjectToExpire = objectToExpire;
      this.m_TicksBeforeExpire = TimeSpan.FromMilliseconds(millisecondsBeforeExpire).Ticks;
      // The clock starts at construction, not at first access.
      this.m_InstanceCreationTimeTicks = DateTime.UtcNow.Ticks;
    }
    #endregion

    #region Protected Properties
    /// <summary>
    /// Gets the reference of the instance which is to be hold as convenience. 
    /// </summary>
    protected T Instance
    {
      get { return this.m_ObjectToExpire; }
    }

    #endregion

    #region Public Properties

    /// <summary>
    /// Returns TRUE if the object are regarded as expired in respect of the "in constructor used number of milliseconds".
    /// Returns FALSE if the object are not regarded as expired in respect of the "in constructor used number of milliseconds".
    /// </summary>
    public bool Expired
    {
      // A clock set back before creation counts as expired, so the cached value is rebuilt rather
      // than kept indefinitely.
      get
      {
        // Get the now TicksTime.
        long nowTicks = DateTime.UtcNow.Ticks;

        // Gets the diff between as ticks - is expected to be always pos (!).
        long nowMinusCreatedDIffTicks = nowTicks - this.m_InstanceCreationTimeTicks;

        // Is TRUE, if the time passing is negative (unzulaessig).
        if (nowMinusCreatedDIffTicks < 0)
        {
          // Regarded as expired!
          return true;
        }
        // Strictly greater, so exactly the limit still counts as not expired; with 500 ms that is
        // 5,000,000 ticks.
        if (nowMinusCreatedDIffTicks > m_TicksBeforeExpire)
        {
          // Expired.
          return true;
        }
        else
        {
          // Not expired.
          return false;
        }
      }
    }

    #endregion
  }
}
