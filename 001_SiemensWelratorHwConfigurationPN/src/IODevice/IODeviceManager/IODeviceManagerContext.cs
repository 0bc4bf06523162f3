using System;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager
{
    /// <summary>Used during communication with the IODeviceManager.</summary>
    internal class IODeviceManagerContext : IIODeviceManagerContext
    {
        #region Fields

        /// <summary>
        /// Keys are the enum member names from ToString(), so every lookup must use the same enum.
        /// </summary>
        private Dictionary<string, object> m_Parameters;

        #endregion

        #region Constructors

        /// <summary>The constructor for the <see cref="IODeviceManagerContext"/>.
        /// </summary>
        internal IODeviceManagerContext()
        {
            m_Parameters = new Dictionary<string, object>();
        }

        #endregion

        #region Public methods

        /// <summary>Adds a new parameter to the context.</summary>
        /// <param name="ioDeviceManagerContextParameter">An <see cref="IODeviceManagerContextParameter"/>.</param>
        /// <param name="value">The value of type <typeparamref name="T"/>.</param>
        /// <exception cref="System.ArgumentException">An item with name {0} already exists!</exception>
        /// <typeparam name="T">The type of the value.</typeparam>
        public void AddParameter<T>(IODeviceManagerContextParameter ioDeviceManagerContextParameter, T value)
        {
            // Each parameter may be added only once; setting it again throws instead of
            // overwriting.
            if (m_Parameters.ContainsKey(ioDeviceManagerContextParameter.ToString()))
                throw new ArgumentException("An item with name {0} already exists!", ioDeviceManagerContextParameter.ToString());

            m_Parameters.Add(ioDeviceManagerContextParameter.ToString(), value);
        }

        /// <summary>Tries to the get the parameter <paramref name="ioDeviceManagerContextParameter"/> and returns a boolean whether the parameter exists.
        /// </summary>
        /// <param name="ioDeviceManagerContextParameter">An <see cref="IODeviceManagerContextParameter"/>.</param>
        /// <param name="value">The output parameter, which contains the parameter value, if existing.</param>
        /// <typeparam name="T">The type of the value to be found out.</typeparam>
        /// <returns><c>true</c> if the parameter with the name was found and <paramref name="value"/> was successfully completed, otherwise <c>false</c>.
        /// </returns>
        public bool TryGetParameter<T>(IODeviceManagerContextParameter ioDeviceManagerContextParameter, out T value)
        {
            object dic;
            if (m_Parameters.TryGetValue(ioDeviceManagerContextParameter.ToString(), out dic))
            {
                // Unboxing needs the exact stored type: a value stored as bool must be read as
                // bool, or an InvalidCastException is thrown.
                value = (T)dic;
                return true;
            }

            // A missing parameter is not an error; callers get default(T) and false.
            value = default(T);
            return false;
        }

        #endregion
    }
}
