using System;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Interface.KnowHowProtection
{
  /// <summary>
  /// This interface shall be used to store the Consistency States valid at the creation moment of the Consistency Cache.
  /// This is important because actual (plain) consistency states of a block could change during Plain-CodedConverting
  /// and after the conversion new/changed Consistency States will be written, but the consistency values still may
  /// be valid for Plain-CodedConsistency
  /// </summary>
  internal interface IPlainCodedConsistencyCache : IDisposable
  {
    /// <summary>
    /// After conversion, the C# changed consistency states are written. To be able to check consitency between
    /// plain FBs and C#-FBs, this cache must be queried to check consitency
    /// </summary>
    /// <param name="plainSourceBlock">The plain source block, which may change significant state in the consistency states.</param>
    /// <returns>True if plain and coded are consistent, otherwise false.</returns>
    bool PlainAndCodedStoredConsistent(IFPlainSourceBlock plainSourceBlock);

    /// <summary>
    /// After conversion, the C# changed consistency states are written. To be able to check consitency between
    /// plain FBs and C#-FBs, this cache must be queried to check consitency
    /// </summary>
    /// <param name="codedSystemBlock">The coded system block, which may change significant state in the consistency states.</param>
    /// <returns>True if plain and coded are consistent, otherwise false.</returns>
    bool PlainAndCodedStoredConsistent(IFCodedSystemBlock codedSystemBlock);
  }
}
