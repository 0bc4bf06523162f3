using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockHandling.DACPrivate.CompileSupport;

namespace Siemens.Welrator.Lang.BlockHandling.DAC.CompileSupport
{
    /// <summary>
    /// Comile result for code blocks for external plugin usage.
    /// </summary>
    public class CodeBlockCompileResult : ICodeBlockCompileResult
    {
        /// <summary>
        /// Messages are kept in the order they were logged, duplicates included. The list is never
        /// cleared, so HasErrors stays true once any message has been added.
        /// </summary>
        private readonly List<string> m_Errors = new List<string>();
        private IConfiguredTypesGenerationResult m_ConfiguredTypesGenerationResult;

        /// <returns>Indicates if errors were logged via <see cref="LogErrorMessage"/>.</returns>
        public bool HasErrors => m_Errors.Any();

        /// <summary>
        /// Creates a payload that can be sent to S7 as a serialized object.
        /// </summary>
        /// <returns>The payload that can be sent to S7.</returns>
        public object CreateCompileResultPayload()
        {
            // The payload holds the same list instance, not a copy. Messages logged after this
            // call also show up in a payload that was already created.
            return new CodeBlockCompileResultPayload
            {
                Errors = m_Errors,
                ConfiguredTypesGenerationResult = m_ConfiguredTypesGenerationResult
            };
        }

        /// <summary>
        /// Logs a compile error mesage so it can be displayed to the user who initiated the compile process.
        /// </summary>
        /// <param name="compileMessage">The compile message to log</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="compileMessage"/> is null.</exception>
        public void LogErrorMessage(string compileMessage)
        {
            // A null message is rejected here so the error list never holds null entries for
            // readers to display.
            if (compileMessage == null)
            {
                throw new ArgumentNullException(nameof(compileMessage));
            }

            m_Errors.Add(compileMessage);
        }

        /// <inheritdoc/>
        public void SetConfiguredTypesGenerationResult(IConfiguredTypesGenerationResult result) => m_ConfiguredTypesGenerationResult = result;
    }
}
