/*
 * Builds a dotted display name for an interface member. It starts with an optional block name,
 * then the member's parents in reversed order with TEMP and STAT parents left out, then the
 * member's own name.
 */
using System;
using System.Linq;
using System.Text;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing
{
   internal class SystemCodeMemberNameConvert : ISystemCodeMemberNameConvert
   {
      public string GetMemberNameWithRelevantParents(IInterfaceMember member)
      {
         var sb = new StringBuilder();
         AddRelevantBlockname(member, sb);
         // For example, a shared data block "DB1" with Parents listed as b, a gives "DB1.a.b.x"
         // for member x, and a STAT parent in that list would be dropped.
         foreach (var parent in member.Parents.Reverse().Where(t => t.AreYouNotA(DataMemberContext.TEMP) && t.AreYouNotA(DataMemberContext.STAT)))
         {
            sb.Append(parent.Name);
            sb.Append('.');
         }
         sb.Append(member.Name);
         return sb.ToString();
      }

      private static void AddRelevantBlockname(IInterfaceMember member, StringBuilder sb)
      {
         // Only IFSharedDataBlock, IFUdtFDataBlock and standard blocks of class SDB add their
         // name, and other blocks add nothing.
         if(member.Block is IFSharedDataBlock || member.Block is IFUdtFDataBlock) 
         {
            sb.Append(member.Block.Name);
            sb.Append('.');
         }
         else if (member.Block is IStandardBlock standardBlock && member.Block.BlockType == Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.SDB)
         {
            sb.Append(member.Block.Name);
            sb.Append('.');
         }
      }
   }
}
