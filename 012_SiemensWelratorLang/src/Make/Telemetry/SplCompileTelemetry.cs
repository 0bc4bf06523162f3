namespace Siemens.Welrator.Lang.Make.Telemetry
{
    using Siemens.Welrator.Lang.Build.DOLExternal;
    using Siemens.Welrator.Lang.Telemetry.DOLInternal;
    using Siemens.Welrator.Lang.Telemetry.DOLInternal.Data;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Logs interesting information about the compilation of an spl project to SwTarget_TraceEvents.etw.
    /// </summary>
    internal class SplCompileTelemetry
    {
        /// <summary>
        /// Gets whether the telemetry event is supposed to be send to ETW.
        /// </summary>
        public static bool IsEventSourceEnabled { get; set; } = true;

        /// <summary>
        /// The services required for <see cref="SplCompileTelemetry"/>.
        /// </summary>
        internal interface IServices
        {
            /// <summary>
            /// Gets the telemetry event source.
            /// </summary>
            ICommonSplTelemetryEventSource SplEventSource { get; }
        }

        private IServices Services { get; } // for unit-tests

        /// <summary>
        /// Creator.
        /// </summary>
        internal SplCompileTelemetry(IServices services)
        {
            Services = services ?? throw new System.ArgumentNullException("services");
        }

        /// <summary>
        /// Logs the interesting information to the comman spl telemetry eventsource.<para/>
        /// This is about the compile action.
        /// </summary>
        /// <param name="result">Result of compilation.</param>
        /// <param name="makeInfo">Make info.</param>
        /// <param name="compiledObjects">The objects that were built during the compile process.</param>
        public void LogCompileEvent(MakeState result, IMakeSelection makeInfo, IEnumerable<Automation.ObjectFrame.ICoreObject> compiledObjects)
        {
            // Both the static switch and the event source must be on; otherwise nothing is built
            // or written, so disabled telemetry costs no enumeration of the compiled objects.
            if (!(IsEventSourceEnabled && Services.SplEventSource.IsEnabled()))
            {
                return;
            }

            // PLCFamily stays null when the selection has no PLC; the other three fields always
            // call ToString and so require MakeMode, Scope and the result to be set.
            SplCompileInfo compileInfo = new SplCompileInfo
            {
                Action = makeInfo.MakeMode.ToString(),
                Scope = makeInfo.Scope.ToString(),
                CompileResult = result.ToString(),
                PLCFamily = makeInfo.PLC?.PlcScope.ToString()
            };

            // The projection is lazy, so each object is converted only while it is counted below.
            ExtractCompileInfo(ref compileInfo, compiledObjects.Select(b => b.GetIECPLObject()));

            Services.SplEventSource.WriteTelemetry(SplTelemetryEvents.Compile, compileInfo);
        }

        /// <summary>
        /// Extracts some compile metric info and puts it into the <see cref="SplCompileInfo"/> object.
        /// </summary>
        /// <param name="compileInfo">The <see cref="SplCompileInfo"/> object to extend.</param>
        private static void ExtractCompileInfo(ref SplCompileInfo compileInfo, IEnumerable<IIECPLObject> compiledObjects)
        {
            int compiledCodeBlocks = 0;
            int compiledDataBlocks = 0;
            int compiledUserDataTypes = 0;

            // The checks are exclusive and ordered: an object matching several block interfaces
            // counts once, under the first match, and objects of other kinds are not counted.
            // Example: two code blocks, one data block and a tag give 2, 1, 0.
            foreach (var iecObject in compiledObjects)
            {
                if (iecObject is ICodeBlock)
                {
                    compiledCodeBlocks++;
                }
                else if (iecObject is IDataBlock)
                {
                    compiledDataBlocks++;
                }
                else if (iecObject is IUserDataType)
                {
                    compiledUserDataTypes++;
                }
            }

            // The counts are written even when zero, so an empty compile reports three zeros
            // rather than leaving the fields unset.
            compileInfo.CompiledCodeBlocks = compiledCodeBlocks;
            compileInfo.CompiledDataBlocks = compiledDataBlocks;
            compileInfo.CompiledUserDataTypes = compiledUserDataTypes;
        }
    }
}
