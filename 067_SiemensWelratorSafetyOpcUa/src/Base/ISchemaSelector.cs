using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.OpcUa.Base.Feedback;

namespace Siemens.Welrator.Safety.OpcUa.Base
{
    /// <summary>
    /// When the consumer or provider uses safebool, safebyte or safeword, it is implementation dependent how
    /// its safety data is transfered via OPC UA.
    /// In order to allow the user to continue his project, it is possible to set a important replacement structure.
    /// If the schema selector is used, the OPC UA feedback will use another wording for  S7FOPC_SafetyDataDoesNotMatchDiagnosticSafetyData.
    /// But instread of saying "do not match", it will indicate "do not yet match."
    /// </summary>
    public interface ISchemaSelector
    {
        /// <summary>
        /// Check the Has flag before reading the matching Udt property. It tells whether a
        /// replacement structure was chosen.
        /// </summary>
        bool HasSafetyDataUdt { get; }
        IUdt SafetyDataUdt { get; }

        bool HasNonSafetyDataUdt { get; }
        IUdt NonSafetyDataUdt { get; }
    }
}
