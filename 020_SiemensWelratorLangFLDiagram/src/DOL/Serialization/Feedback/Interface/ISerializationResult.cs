using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Serialization.Feedback.Interface
{
    /// <summary>
    /// A DTO providing information about the success or error status of the serilaizer
    /// </summary>
    interface ISerializationResult
    {
        /// <summary>
        /// Flag indicating whether the serialization encountered an error
        /// </summary>
        bool Error { get; }

        /// <summary>
        /// Flag indicating whether the serialization was successful
        /// </summary>
        bool Success { get; }

        /// <summary>
        /// List of errors that occurred
        /// </summary>
        IEnumerable<IErrorInfo> LoggedErrors { get; }

        /// <summary>
        /// Debugging Output that contains information about serialization problems
        /// </summary>
        /// <returns>value is null if no problem occured</returns>
        string GetErrorMessageForDebugging();
    }
}
