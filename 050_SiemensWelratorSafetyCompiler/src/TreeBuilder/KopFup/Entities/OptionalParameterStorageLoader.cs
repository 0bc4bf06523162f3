/*
 * Restores the optional parameters recorded for one call node from the know-how-protection plain
 * tree storage of its block, and caches them after the first complete load. Detect registers an
 * ident manager on the parent block and keeps it only while loading. For each stored entry
 * matching the call's XRef net id and UId, RestoreOptionalParameter tries the candidate value
 * kinds in order and keeps the first that succeeds. Access kinds are built through a static
 * constructor map keyed by wrapper type. Long values are parsed from the stored default value
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.IdentFactory;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.KnowHowProtection;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Interface.TreeBuilder.Nodes;

namespace Siemens.Welrator.Safety.Compiler.TreeBuilder.KopFup.Entities
{
  internal class OptionalParameterStorageLoader: IOptionalParameterDetector
  {
    /// <summary>
    /// Cached result; null until one Detect call has restored every matching entry without
    /// throwing.
    /// </summary>
    private IList<IOptionalParameter> m_OptionalParameters;
    private readonly IFNode m_KhpFCallNode;
    private readonly IFBlock m_ParentBlock;
    private readonly IFRuntimegroup m_FRuntimegroup;

    /// <summary>
    /// The call's parent FBlock and runtime group are captured once here and handed to every
    /// restored parameter.
    /// </summary>
    public OptionalParameterStorageLoader(IFNode khpFCallNode)
    {
      if (khpFCallNode == null) throw new ArgumentNullException("khpFCallNode");
      if (!khpFCallNode.IsCall) throw new ArgumentException("IsCall");

      m_KhpFCallNode = khpFCallNode;
      m_ParentBlock = khpFCallNode.ParentBlock.FBlock;
      m_FRuntimegroup = khpFCallNode.FNet.Runtimegroup;
    }

    /// <summary>
    /// Looked up with typeof(T) from TryRestoreAccessFromOptionalParameter, so each T used there
    /// must be a key. Since every wrapper is an IIdentWrapper, the IIdentWrapper entry accepts any
    /// non-null ident, so the order of kinds from the value-type map decides which access kind
    /// wins.
    /// </summary>
    private static readonly IDictionary<Type, Func<IFRuntimegroup, OptionalParameterType, IIdentWrapper, IOfflineBlockBase, int, IFNode,IOptionalParameter>> s_OptionalParameterMap =
      new Dictionary<Type, Func<IFRuntimegroup, OptionalParameterType, IIdentWrapper, IOfflineBlockBase, int, IFNode, IOptionalParameter>>
      {
        { typeof(ISimpleAccessWrapper),   (rtg, opType, identWrapper, parentBlock, network, callNode) => new OptionalParameterSimpleAccess(rtg, opType,(ISimpleAccessWrapper)identWrapper,parentBlock,network,callNode)},
        { typeof(IIdentWrapper),          (rtg, opType, identWrapper, parentBlock, network, callNode) => new OptionalParameterGlobalAccess(rtg,opType,identWrapper,parentBlock,network,callNode)},
        { typeof(IInterfaceAccessWrapper),(rtg, opType, identWrapper, parentBlock, network, callNode) => new OptionalParameterInterfaceAccess(rtg,opType,(IInterfaceAccessWrapper)identWrapper,parentBlock,network,callNode)}
      };

    #region IOptionalParameterDetector Members

    /// <summary>
    /// Later calls return the same list instance without touching storage or the ident manager
    /// again.
    /// </summary>
    public IEnumerable<IOptionalParameter> Detect()
    {
      if (m_OptionalParameters == null)
        using (IFailsafeIdentManager identManager = m_ParentBlock.RegisterIdentManager(false))
        {
          // The list is assigned only after every entry is restored, so if a restore throws, the
          // field stays unset and a later call loads again.
          List<IOptionalParameter> optionalParameters = new List<IOptionalParameter>();
          // Zero matching entries give an empty list, which is still cached.
          foreach (IOptionalParameterStorage optionalParameterStorage in GetOptionalParameterStoragesForOwnCall())
          {
            optionalParameters.Add(RestoreOptionalParameter(identManager, optionalParameterStorage));
          }
          m_OptionalParameters = optionalParameters;
        }

      return m_OptionalParameters;
    }

    #endregion

    /// <summary>
    /// Loads the whole plain tree storage and keeps only entries whose stored call net id and UId
    /// both equal this call node's XRef location.
    /// </summary>
    private IEnumerable<IOptionalParameterStorage> GetOptionalParameterStoragesForOwnCall()
    {
      return
        m_KhpFCallNode.FNet.ParentContentBlock.FPlainSourceBlock.FBlock.KnowHowProtectionStorage.PlainTreeStorage.Load().OptionalParameterStorages.Where(t =>
        t.XRefNetIdOfCall.Equals(m_KhpFCallNode.XRefLocation.NetId) &&
        t.XRefUIdOfCall.Equals(m_KhpFCallNode.XRefLocation.UId));
    }

    private IOptionalParameter RestoreOptionalParameter(IFailsafeIdentManager identManager, IOptionalParameterStorage optionalParameterStorage)
    {
      // The first kind that restores returns at once, so later kinds are never tried for that
      // entry.
      foreach (OptionalParameterValueType type in OptionalParameterValueTypeMap.OptionalParameterValueTypeFor(optionalParameterStorage.ParameterType))
      {
        IOptionalParameter optPara;
        switch (type)
        {
          case OptionalParameterValueType.Long:
            if (TryRestoreLongValueFromOptionalParameter(identManager, optionalParameterStorage, out optPara))
              return optPara;
            break;
          case OptionalParameterValueType.SimpleAccess:
            if (TryRestoreAccessFromOptionalParameter<ISimpleAccessWrapper>(identManager, optionalParameterStorage, out optPara))
              return optPara;
            break;
          case OptionalParameterValueType.GlobalAccess:
            if (TryRestoreAccessFromOptionalParameter<IIdentWrapper>(identManager, optionalParameterStorage, out optPara))
              return optPara;
            break;
          case OptionalParameterValueType.InterfaceAccess:
            if (TryRestoreAccessFromOptionalParameter<IInterfaceAccessWrapper>(identManager, optionalParameterStorage, out optPara))
              return optPara;
            break;
        }
      }
      // Reached when no candidate kind restores, including when the map yields no kinds at all.
      // The exception leaves Detect's cache unset.
      throw new InvalidOperationException(string.Format("{0} is not supported", optionalParameterStorage.ParameterType));
    }

    private bool TryRestoreAccessFromOptionalParameter<T>(IFailsafeIdentManager identManager, IOptionalParameterStorage optionalParameterStorage, out IOptionalParameter optionalParameter)
    {
      optionalParameter = null;
      // A negative IdentRefId means no ident was stored, so no access kind can be restored.
      if (optionalParameterStorage.IdentRefId >= 0)
      {
        IIdentWrapper identWrapper = RestoreIdentFromOptionalParameterStorage(identManager, optionalParameterStorage);
        // A null ident or one of another kind leaves the result null and lets the caller try the
        // next kind.
        if (identWrapper is T)
          optionalParameter =
            s_OptionalParameterMap[typeof (T)](
              m_FRuntimegroup,
              optionalParameterStorage.ParameterType,
              identWrapper,
              m_ParentBlock,
              optionalParameterStorage.NetworkIdOfUsage,
              m_KhpFCallNode);
      }
      return optionalParameter != null;
    }

    /// <summary>
    /// Succeeds when no ident was stored or when the stored ident is a constant. For example,
    /// IdentRefId -1 with DefaultValue "5" gives a value of 5 and a null constant wrapper.
    /// IdentRefId 3 naming a non-constant ident gives false, and the caller tries the next kind.
    /// </summary>
    private bool TryRestoreLongValueFromOptionalParameter(IFailsafeIdentManager identManager, IOptionalParameterStorage optionalParameterStorage, out IOptionalParameter optionalParameter)
    {
      optionalParameter = null;
      IConstantWrapper constWrapper =
        optionalParameterStorage.IdentRefId >= 0 ? identManager.GetIdent(optionalParameterStorage.IdentRefId) as IConstantWrapper : null;
      if (constWrapper != null || optionalParameterStorage.IdentRefId < 0)
      {
        // long.Parse throws on empty, non-numeric or out-of-range text, and the exception passes
        // out of Detect.
        long number = long.Parse(optionalParameterStorage.DefaultValue);
        optionalParameter = new OptionalParameterLong(m_FRuntimegroup, optionalParameterStorage.ParameterType, number, constWrapper, m_ParentBlock, optionalParameterStorage.NetworkIdOfUsage, m_KhpFCallNode);
      }
      return optionalParameter != null;
    }

    private IIdentWrapper RestoreIdentFromOptionalParameterStorage(IFailsafeIdentManager identManager, IOptionalParameterStorage optionalParameterStorage)
    {
      return identManager.GetIdent(optionalParameterStorage.IdentRefId);
    }
  }
}
