using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>Interceptor for AldeDor Import decisions.</summary>
    [PublicUse]
    public interface IAldeDorImportInterceptor
    {
        /// <summary>Query wether or not a member is informative only.</summary>
        bool IsMemberInformativeOnly(IMember member);

        /// <summary>Query wether or not a member is user visible.</summary>
        bool IsMemberUserVisible(IMember member);

        /// <summary>Check if attribute import was informative only.</summary>
        bool IsInformativeAttribute(IMember member, string attributeName);

        /// <summary>Report that some attribute could only be set as informative.</summary>
        void ReportInformativeAttribute(IMember member, string attributeName, bool isInformative);

        /// <summary>Checks if an attribute is reserved by the system.</summary>
        bool IsSystemDefinedAttribute(IMember member, string attributeName);
    }
}
