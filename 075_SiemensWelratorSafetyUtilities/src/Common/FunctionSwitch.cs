namespace Siemens.Welrator.Safety.Utilities.Common
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Class <see cref="FunctionSwitch{T}"/>.
    /// </summary>
    /// <typeparam name="T">The type of the return value.</typeparam>
    /// <remarks>
    /// Changes function pointers and resets them to the original state.
    /// </remarks>
    internal class FunctionSwitch<T> : IFunctionSwitch<T>
    {
        #region Private fields

        /// <summary>
        /// Map with all values which will be changed.
        /// </summary>
        private readonly List<Tuple<Action<T>, T>> m_FunctionMap = new List<Tuple<Action<T>, T>>();

        #endregion Private fields

        #region Public Methods

        /// <summary>
        /// Restores all function references.
        /// </summary>
        public void Dispose()
        {
            // Originals are restored in the reverse order they were recorded. If the same setter
            // was changed twice, its first entry is applied last, which is the very first value.
            for (int i = m_FunctionMap.Count - 1; i >= 0; i--)
            {
                m_FunctionMap[i].Item1.Invoke(m_FunctionMap[i].Item2);
            }
        }

        /// <summary>
        /// Changes the property which is defined by the parameters.
        /// </summary>
        /// <param name="getFunction">The get function for the property.</param>
        /// <param name="setFunction">The set function for the property.</param>
        /// <param name="valueToSet">The value to set.</param>
        /// <returns>The switcher to make the calls chain-able.</returns>
        public IFunctionSwitch<T> ChangeFunction(Func<T> getFunction, Action<T> setFunction, T valueToSet)
        {
            if (getFunction == null)
            {
                throw new ArgumentNullException("getFunction");
            }

            if (setFunction == null)
            {
                throw new ArgumentNullException("setFunction");
            }

            // The current value is read before the new one is written, so Dispose can put it back.
            m_FunctionMap.Add(new Tuple<Action<T>, T>(setFunction, getFunction.Invoke()));
            setFunction.Invoke(valueToSet);
            return this;
        }
        
        #endregion Public Methods
    }
}
