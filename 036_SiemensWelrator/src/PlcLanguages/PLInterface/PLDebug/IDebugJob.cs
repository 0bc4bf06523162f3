using System;

#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
    /// <summary>
    /// Handler type used when a debug job asks to be updated.
    /// </summary>
    public delegate void JobUpdateHandler(object sender, JobUpdateEventArgs args);

    /// <summary>
    /// Status job; several parts of the application can append to it so only one request goes to
    /// the device.
    /// </summary>
    public interface IDebugStateJob : IDisposable, IDebugJob
    {
        /// <summary>
        /// append a job of the same type in order to avoid 2 csu requests.
        /// This function is need if different parts of the applications
        /// detect that are the same data is needed.
        /// </summary>
        bool AppendJob(IDebugJob job);
    }

    /// <summary>
    /// Job that reads the device stacks for one priority class and element.
    /// </summary>
    public interface IDebugStackJob : IDisposable, IDebugJob
    {
        uint PriorityClassNumber
        {
            get;
            set;
        }

        uint ElementNumber
        {
            get;
            set;
        }

        IDebugStackList GetUStackElementList();

        IDebugStackList GetBStackElementList();

        IDebugStackList GetCStackElementList();

        IDebugStackList GetLStackElementList();

        IDebugStackList GetPriorityClassList();

        IDebugStackList GetStartInfoList();
    }

    /// <summary>
    /// Job that records values over time into a buffer of BufferSize entries.
    /// </summary>
    public interface IDebugTrendJob : IDisposable, IDebugJob
    {
        uint BufferSize
        {
            get;
            set;
        }

        uint TimeSpan
        {
            get;
            set;
        }

        /// <summary>
        /// Position in the buffer reached so far; read-only because the device side advances it.
        /// </summary>
        uint CurrentPos
        {
            get;
        }

        /// <summary>
        /// append a job of the same type in order to avoid 2 csu requests.
        /// This function is need if different parts of the applications
        /// detect that are the same data is needed.
        /// </summary>
        AppendJobResult Append(IDebugDataAddress dataAddress);

        /// <summary>
        /// Returns the values stored at index together with the time they were taken.
        /// </summary>
        IDebugValue[] GetValues(uint index, out DateTime timeStamp);
    }

    /// <summary>
    /// Job that reads single monitor values by data address.
    /// </summary>
    public interface IDebugSpongeJob : IDisposable, IDebugJob
    {
        IDebugValue GetMonitorValue(IDebugDataAddress address);
    }

    /// <summary>
    /// Handler type used by IDebugBlock.UpdateRegisterDebugValues.
    /// </summary>
    public delegate void RegisterUpdateHandler(object sender, UpdateRegisterEventArgs args);
}
