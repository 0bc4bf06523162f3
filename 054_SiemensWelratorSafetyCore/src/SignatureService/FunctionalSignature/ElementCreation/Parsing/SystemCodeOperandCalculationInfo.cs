/*
 * Describes one operand for signature calculation: the identificator setups that produce its
 * signature parts, plus an optional interface member and an optional constant value. One
 * constructor creates an operand without a member. The other requires a member and takes a name
 * converter that only the debugger display uses.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Entities;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation.Parsing
{
   [DebuggerDisplay("{ DebugConvertDisplay() }")]
   internal class SystemCodeOperandCalculationInfo : ISystemCodeOperandCalculationInfo
   {
      private readonly ICompileInterfaceMember m_Member;
      private readonly ISystemCodeMemberNameConvert m_MemberNameConvert;
      private readonly string m_ConstantValue;

      public SystemCodeOperandCalculationInfo(IEnumerable<IIdentificatorCalculationSetup> identificatorCalculationSetups, string constantValue = null)
      {
         if (identificatorCalculationSetups == null)
         {
            throw new ArgumentNullException(nameof(identificatorCalculationSetups));
         }
         m_ConstantValue = constantValue;
         // The sequence is kept as given and not copied, so a lazy query would run again on each
         // enumeration.
         IdentificatorCalculationSetups = identificatorCalculationSetups;
      }

      public SystemCodeOperandCalculationInfo(IEnumerable<IIdentificatorCalculationSetup> identificatorCalculationSetups, ICompileInterfaceMember member, ISystemCodeMemberNameConvert memberNameConvert, string constantValue = null) : this(identificatorCalculationSetups, constantValue)
      {
         if (member == null)
         {
            throw new ArgumentNullException(nameof(member));
         }
         m_Member = member;
         m_MemberNameConvert = memberNameConvert;
      }

      public ICompileInterfaceMember Member
      {
         get
         {
            // Callers must check HasMember first, because reading Member on an info without a
            // member throws FailsafeException.
            if (!HasMember)
            {
               throw new FailsafeException("This info has no member");
            }

            return m_Member;
         }
      }

      public bool HasMember => m_Member != null;

      public bool TryGetConstantValue(out string constantValue)
      {
         constantValue = m_ConstantValue;
         // The out value is set even on failure, so it may be null or empty when false is
         // returned.
         return !string.IsNullOrEmpty(constantValue);
      }

      public IEnumerable<IIdentificatorCalculationSetup> IdentificatorCalculationSetups { get; }

      [UsedImplicitly]
      protected string DebugConvertDisplay()
      {
         var sb = new StringBuilder();
         if (HasMember)
         {
            sb.Append(m_MemberNameConvert.GetMemberNameWithRelevantParents(Member));
         }
         // For example, member name "DB1.a.x" with constant "5" displays as "DB1.a.x 5", and
         // either part alone is shown without the space.
         if (TryGetConstantValue(out var constVal))
         {
            if (sb.Length > 0)
            {
               sb.Append(" ");
            }
            sb.Append(constVal);
         }
         return sb.ToString();
      }
   }
}
