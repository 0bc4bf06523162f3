namespace Siemens.Welrator.PlcLanguages.BlockInterface;

using Siemens.Automation.Basics.Browsing;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

/// <summary>
/// Provider and factory interface for browsable which corresponds to texts container with additional inheritance info about initial values
/// </summary>
public interface ITextsBrowsableProvider
{
    /// <summary>
    /// Get browsable with texts container
    /// </summary>
    /// <param name="includeInheritedComments">Include inherited comment from parent</param>
    /// <returns>Texts container browsable object</returns>
    IBrowsable TryGetBrowsable(bool includeInheritedComments);

    /// <summary>
    /// Get memberId with index for initial values from block interface of referenced object, not from type with adjusted memberId
    /// </summary>
    /// <returns>Member id</returns>
    /// <remarks>
    /// E.g. for pure structs in DB, the initial values are directly derived from Tref's MLFB (i.e. via Tref's MemberID), pointing to segments
    /// of Tref's struct entries. The DB's member ID (as part of BrowsableID) refers to adjusted memberID as it is concatenation of original memberID
    /// and index in Tref's dataspace.
    /// </remarks>
    MemberID GetAdjustedMemberIdForArrayOfStruct();
}
