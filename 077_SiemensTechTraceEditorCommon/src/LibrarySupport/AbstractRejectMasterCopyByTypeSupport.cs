using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Library;

namespace Siemens.TechTrace.Editor.Common.LibrarySupport;

/// <summary>
/// Base for library support that lets derived classes refuse master copy operations by source
/// object type; by default nothing is refused.
/// </summary>
internal abstract class AbstractRejectMasterCopyByTypeSupport :AdapterDlcBase, 
    IRejectMasterCopyByTypeSupport
{
    #region Implementation of IRejectMasterCopyByTypeSupport
    
    bool IRejectMasterCopyByTypeSupport.RejectExecute(IEnumerable<string> sourceObjectTypes,
        out MultilingualText rejectionRationale)
    {
        // A null argument throws here, so overrides never receive a null sequence.
        ExceptionHelper.ThrowIfNull(sourceObjectTypes, nameof(sourceObjectTypes));

        return OnRejectExecute(sourceObjectTypes, out rejectionRationale);
    }

    bool IRejectMasterCopyByTypeSupport.RejectUpdateUi(IEnumerable<string> sourceObjectTypes)
    {
        ExceptionHelper.ThrowIfNull(sourceObjectTypes, nameof(sourceObjectTypes));

        return OnRejectUpdateUi(sourceObjectTypes);
    }

    #endregion

    #region Virtual functions to overwrite

    /// <summary>
    /// Called to determine if the ExecuteProtection should reject the Execute call.
    /// </summary>
    /// <param name="sourceObjectTypes">list of core object types - Id.ToString()</param>
    /// <param name="rejectionRationale">Returns the optional rejection reason as string to inform the UI</param>
    /// <returns>True if the Execute call should be rejected.</returns>
    protected virtual bool OnRejectExecute(IEnumerable<string> sourceObjectTypes, out MultilingualText rejectionRationale)
    {
        rejectionRationale = null;
        return false;
    }

    /// <summary>
    /// Called to determine if the ExecuteProtection should reject the UpdateUI call.
    /// </summary>
    /// <param name="sourceObjectTypes">list of core object types - Id.ToString()</param>
    /// <returns>True if the UpdateUI call should be rejected.</returns>
    protected virtual bool OnRejectUpdateUi(IEnumerable<string> sourceObjectTypes)
    {
        return false;
    }

    #endregion
}
