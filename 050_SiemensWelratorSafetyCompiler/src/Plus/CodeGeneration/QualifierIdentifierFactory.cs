/*
 * Turns a read of safety global data into a single BRIVOBEX call expression. The type class
 * selects the function name and the closing text. The data block number and base bit offset come
 * from the gctx members' own identifiers, while the length and relative offset are added as dw#
 * literals. Every text fragment passes through the registered string factory.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Common;
using Siemens.Welrator.Safety.Common.Qualifiers;
using Siemens.Welrator.Safety.Compiler.Common;
using Siemens.Welrator.Safety.Compiler.Plus.MainCompile.FailsafeMake.Entities;
using Siemens.Welrator.Safety.Compiler.Plus.MemoryManagement;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.ServiceContainer;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration
{
  /// <summary>
  /// Builds BRIVOBEX expressions that read safety global data through F_READ_GLOBAL_D.
  /// </summary>
  internal class QualifierIdentifierFactory : UserQualifierIdentifierFactory, IQualifierIdentifierFactory, IUserInterfaceQualifierIdentifierFactory
  {
    private readonly StringFactory m_StringFactory;
    /// <summary>
    /// Only DINT and LINT are mapped. LINT wraps the F_READ_GLOBAL_D call in an extra
    /// DINT_TO_LINT(, which is why its closure below has two parentheses. Any other type class
    /// throws KeyNotFoundException at the dictionary indexer.
    /// </summary>
    private static readonly IDictionary<TypeClass, string> s_ReadGlobalBrivobexFunctionNames = (IDictionary<TypeClass, string>) new Dictionary<TypeClass, string>()
    {
      {
        TypeClass.DINT,
        "F_READ_GLOBAL_D"
      },
      {
        TypeClass.LINT,
        "DINT_TO_LINT(F_READ_GLOBAL_D"
      }
    };
    private static readonly IDictionary<TypeClass, string> s_ReadGlobalBrivobexFunctionClosures = (IDictionary<TypeClass, string>) new Dictionary<TypeClass, string>()
    {
      {
        TypeClass.DINT,
        ")"
      },
      {
        TypeClass.LINT,
        "))"
      }
    };

    public QualifierIdentifierFactory(IServiceContainer serviceContainer)
      : base(serviceContainer)
    {
      // The cast to StringFactory relies on RegisterServices mapping IStringFactory to that class.
      this.m_StringFactory = (StringFactory) this.Resolve<IStringFactory>();
    }

    protected override void RegisterServices()
    {
      this.Register<IStringFactory, StringFactory>();
    }

    /// <summary>
    /// Example: DINT with grantLength 16 and baseBitOffset 8 gives F_READ_GLOBAL_D(DB_NR := &lt;db
    /// member&gt;, DB_LEN := dw#16, BIT_BASE_OFFSET := &lt;base member&gt;, BIT_REL_OFFSET :=
    /// dw#8). Note that the baseBitOffset argument fills BIT_REL_OFFSET, while BIT_BASE_OFFSET
    /// comes from BaseBitOffsetMember. A null gctxMembers throws before anything is built.
    /// </summary>
    public IEnumerable<IQualifierIdentifier> CreateFullyQualifiedIdentifier(
      TypeClass type,
      uint baseBitOffset,
      uint grantLength,
      GctxMembers gctxMembers)
    {
      if (gctxMembers == null)
        throw new ArgumentNullException(nameof (gctxMembers));
      IQualifiersConvert qualifiersConvert = (IQualifiersConvert) new QualifiersConvert();
      StringBuilder stringBuilder = new StringBuilder();
      stringBuilder.Append(this.GetString(QualifierIdentifierFactory.s_ReadGlobalBrivobexFunctionNames[type]));
      stringBuilder.Append(this.GetString("(DB_NR := "));
      stringBuilder.Append(qualifiersConvert.Convert(this.CreateFullyQualifiedIdentifier(gctxMembers.DbNumberMember, false)));
      stringBuilder.Append(this.GetString(", DB_LEN := dw#"));
      stringBuilder.Append(this.GetString(grantLength.ToString()));
      stringBuilder.Append(this.GetString(", BIT_BASE_OFFSET := "));
      stringBuilder.Append(qualifiersConvert.Convert(this.CreateFullyQualifiedIdentifier(gctxMembers.BaseBitOffsetMember, false)));
      stringBuilder.Append(this.GetString(", BIT_REL_OFFSET := dw#"));
      stringBuilder.Append(this.GetString(baseBitOffset.ToString()));
      stringBuilder.Append(this.GetString(QualifierIdentifierFactory.s_ReadGlobalBrivobexFunctionClosures[type]));
      // The whole call is returned as one qualifier identifier inside a one-element list.
      return (IEnumerable<IQualifierIdentifier>) new List<IQualifierIdentifier>()
      {
        (IQualifierIdentifier) new QualifierIdentifier(stringBuilder.ToString(), (QualifierType) 5, "")
      };
    }

    /// <summary>
    /// Every fragment is routed through the StringFactory resolved in the constructor.
    /// </summary>
    protected override string GetString(string input)
    {
      return this.m_StringFactory.GetString(input);
    }
  }
}
