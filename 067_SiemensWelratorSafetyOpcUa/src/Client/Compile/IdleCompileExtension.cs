/*
 * Implements the client compile interface with four phases that do no work. Each phase throws
 * ArgumentNullException on null input and otherwise returns a fresh Ok result along with the
 * shared empty output dictionary. No state is kept between calls, so the phases can be called in
 * any order and any number of times.
 */
using System;
using System.Collections.Generic;
using OpcUa.Itf.Interfaces.ProductExtension;
using OpcUa.Itf.Interfaces.ProductExtension.Server.CompileExtension;
using OpcUa.Itf.Interfaces.ProductExtension.Client;

namespace Siemens.Welrator.Safety.OpcUa.Client.Compile
{
    internal class IdleCompileExtension : IOpcUaClientCompileExtension
    {
        /// <summary>
        /// Public text constants that pair a check ID with the justification for the null checks on
        /// the input below.
        /// </summary>
        public const string CheckId = "DES5011: Do not check IEnumerable against null";
        public const string Justification_DES5011 =
            "This code is called from an external non-safety domain. " +
            "Any kind of input from non-safety domains must be expected and handled in a failsafe way. " +
            "This includes the correct reaction on null values. " +
            "See [Justify_DES5011].";

        public OpcUaFeedbackResult ClientCompileStarted(IReadOnlyDictionary<string, object> inputCompileData, out IReadOnlyDictionary<string, object> outputCompileData)
        {
            // The throw comes before outputCompileData is assigned, which C# permits because an
            // exception leaves the out value unobserved.
            if (inputCompileData == null)
            {
                throw new ArgumentNullException(nameof(inputCompileData));
            }
            outputCompileData = EmptyCompileData;
            return Ok;
        }

        public OpcUaFeedbackResult ValidateClientConfiguration(IReadOnlyDictionary<string, object> inputCompileData, out IReadOnlyDictionary<string, object> outputCompileData)
        {
            if (inputCompileData == null)
            {
                throw new ArgumentNullException(nameof(inputCompileData));
            }
            outputCompileData = EmptyCompileData;
            return Ok;
        }

        public OpcUaFeedbackResult CompileClientConfiguration(IReadOnlyDictionary<string, object> inputCompileData, out IReadOnlyDictionary<string, object> outputCompileData)
        {
            if (inputCompileData == null)
            {
                throw new ArgumentNullException(nameof(inputCompileData));
            }
            outputCompileData = EmptyCompileData;
            return Ok;
        }

        public OpcUaFeedbackResult ClientCompileFinished(IReadOnlyDictionary<string, object> inputCompileData, out IReadOnlyDictionary<string, object> outputCompileData)
        {
            if (inputCompileData == null)
            {
                throw new ArgumentNullException(nameof(inputCompileData));
            }
            outputCompileData = EmptyCompileData;
            return Ok;
        }

        /// <summary>
        /// Static and shared by all instances; it is handed out as output and never filled in this
        /// class.
        /// </summary>
        private static readonly Dictionary<string, object> EmptyCompileData = new Dictionary<string, object>();

        /// <summary>
        /// Evaluated on every access, so each caller gets its own Ok result rather than a shared
        /// one.
        /// </summary>
        private OpcUaFeedbackResult Ok => OpcUaFeedbackResult.From(OpcUaCheckState.Ok);
    }
}
