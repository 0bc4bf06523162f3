using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;

namespace Siemens.Welrator.Lang.BlockHandling.DAC.CompileSupport
{
    /// <summary>
    /// Comile result for user data types for external plugin usage.
    /// </summary>
    public class UserDataTypeCompileResult : IUserDataTypeCompileResult
    {
        /// <summary>
        /// The members below are explicit interface implementations, so callers can reach them only
        /// through an IUserDataTypeCompileResult reference.
        /// </summary>
        private readonly List<string> m_Errors = new List<string>();
        /// <summary>
        /// This starts as an empty list, so a payload created before SetOMSpBlobs is called still
        /// carries a non-null, empty collection.
        /// </summary>
        private IList<byte[]> m_OMSpBlobs = new List<byte[]>();
        private IConfiguredTypesGenerationResult m_ConfiguredTypesGenerationResult;

        /// <summary>
        /// Creates a payload that can be sent to S7 as a serialized object.
        /// </summary>
        /// <returns>The payload that can be sent to S7.</returns>
        object IUserDataTypeCompileResult.CreateCompileResultPayload()
        {
            // Both collections are passed by reference, so the payload reflects later logging and
            // shares the same blob list.
            return new UserDataTypeCompileResultPayload
            {
                Errors = m_Errors,
                OMSpBlobs = m_OMSpBlobs,
                ConfiguredTypesGenerationResult = m_ConfiguredTypesGenerationResult
            };
        }

        /// <summary>
        /// Logs a compile error mesage so it can be displayed to the user who initiated the compile process.
        /// </summary>
        /// <param name="compileMessage">The compile message to log</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="compileMessage"/> is null.</exception>
        void IUserDataTypeCompileResult.LogErrorMessage(string compileMessage)
        {
            if (compileMessage == null)
            {
                throw new ArgumentNullException(nameof(compileMessage));
            }
            m_Errors.Add(compileMessage);
        }

        bool IUserDataTypeCompileResult.HasErrors => m_Errors.Any();

        /// <summary>
        /// The caller's list is stored as it is, with no null check and no copy. Passing null makes
        /// the payload's OMSpBlobs null.
        /// </summary>
        void IUserDataTypeCompileResult.SetOMSpBlobs(IList<byte[]> blobs)
        {
            m_OMSpBlobs = blobs;
        }

        void IUserDataTypeCompileResult.SetConfiguredTypesGenerationResult(IConfiguredTypesGenerationResult result) => m_ConfiguredTypesGenerationResult = result;
    }

    internal class UserDataTypeCompileResultPayload : IUserDataTypeCompileResultReader
    {
        /// <summary>
        /// The null-forgiving initialisers depend on the object initialiser in
        /// CreateCompileResultPayload setting both properties.
        /// </summary>
        public IEnumerable<string> Errors { get; set; } = null!;
        public IList<byte[]> OMSpBlobs { get; set; } = null!;
        public IConfiguredTypesGenerationResult ConfiguredTypesGenerationResult { get; set; }
    }
}
