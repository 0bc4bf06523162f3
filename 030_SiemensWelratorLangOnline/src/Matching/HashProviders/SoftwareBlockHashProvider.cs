/*
 * Hashes a software block by its BlockID alone, so blocks that share an ID land in one bucket.
 */
using Siemens.Welrator.Lang.Online.DomainModel;

namespace Siemens.Welrator.Lang.Online.Matching.HashProviders
{
   internal class SoftwareBlockHashProvider : IMatchHashProvider<ISoftwareBlock, ISoftwareBlock>
   {
      public int GetHashCode(ISoftwareBlock obj)
      {
         return obj.BlockID.GetHashCode();
      }
   }
}
