/*
 * Event data naming one connection by its id string; the constructor rejects a missing id, so
 * every instance holds a non-empty id.
 */
using System;

namespace Siemens.Welrator.Safety.Interface
{
    public class OnLoadServiceCanBeDisposedEventArgs : EventArgs
    {
        public string FConnectionId { get; }

        /// <summary>
        /// Construct event argument.
        /// </summary>
        /// <param name="fConnectionId">Unique ID of the FConnection</param>
        public OnLoadServiceCanBeDisposedEventArgs(string fConnectionId)
        {
            // An empty string is rejected too, with ArgumentNullException rather than
            // ArgumentException.
            if (string.IsNullOrEmpty(fConnectionId))
            {
                throw new ArgumentNullException("fConnectionId");
            }

            FConnectionId = fConnectionId;
        }
    }
}
