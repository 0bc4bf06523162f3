using Led = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.Led;
using LedState = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.LedState;
using SzlName = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.SzlName;
using TisCapabilities = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TisCapabilities;
using Key = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.KeyState;
namespace Siemens.Welrator.PlcLanguages.TisServer {

    using System;

    /// <summary>
    /// Interface to the TiS Server TiS_CClassicDevice object.
    /// </summary>
    public interface ITisClassicDevice : ITisDevice, IDisposable {

        /// <summary>
        /// Returns the key switch state of the device.
        /// </summary>
        /// <returns>The key switch state.</returns>
        Key GetKey();

        /// <summary>
        /// Returns the state of a LED.
        /// </summary>
        /// <param name="led">The LED.</param>
        /// <returns>The LED's state.</returns>
        LedState GetLed(Led led);

        /// <summary>
        /// Returns the capabilities of the TiS server.
        /// </summary>
        /// <returns>The server caopabilities.</returns>
        TisCapabilities GetTisCapabilities();

        /// <summary>
        /// Checks if a device can handle a job.
        /// </summary>
        /// <param name="type">The job type to check.</param>
        /// <returns>True if the device can handle the job type, else False.</returns>
        bool CanJob(TisJobType type);

        /// <summary>
        /// Runs the code on the device.
        /// </summary>
        /// <param name="enableOutput">The enableOption.</param>
        TisResult Run(EnableOutput enableOutput);

        /// <summary>
        /// Creates a szl job.
        /// </summary>
        /// <param name="name">The szl name.</param>
        /// <param name="szl">The szl.</param>
        /// <param name="index">The index.</param>
        /// <param name="callback">Callback function that receives the result.</param>
        /// <returns>The szl job.</returns>
        ITisSzl CreateSzl(SzlName name, int szl, int index, TisResultHandler callback);
    }
}
