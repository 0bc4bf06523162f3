/*
 * Gives lazy, cached access to the single compilation-info object linked from a failsafe CPU's
 * info object. The info object and the compilation-info object are each cached and fetched again
 * when missing or deleted. Callers must check HasFailsafeCompilationInfo before reading
 * FailsafeCompilationInfo or its expando; otherwise an InvalidOperationException is thrown.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
  class FailsafeCompilationInfoModel : IFailsafeCompilationInfoModel
  {
    private readonly IFCpuModel m_FCpuModel;
    private ICoreObject m_FailsafeInfoCore;
    private ICoreObject m_FailsafeCompilationInfoCore;

    public FailsafeCompilationInfoModel(IFCpuModel fCpuModel)
    {
      if(fCpuModel == null)
        throw new ArgumentNullException(nameof(fCpuModel));
      m_FCpuModel = fCpuModel;
      m_FailsafeInfoCore = fCpuModel.FailsafeInfoCore;
    }

    private ICoreObject FailsafeInfoCore
    {
      get
      {
        // Fetching a new info object also clears the cached compilation info, because that cache
        // was linked from the old object.
        if((m_FailsafeInfoCore == null) || m_FailsafeInfoCore.IsDeleted)
        {
          m_FailsafeInfoCore = m_FCpuModel.FailsafeInfoCore;
          m_FailsafeCompilationInfoCore = null;
        }
        return m_FailsafeInfoCore;
      }
    }

    private bool HasFailsafeInfoCore
    {
      get
      {
        return FailsafeInfoCore != null;
      }
    }

    public bool HasFailsafeCompilationInfo
    {
      get
      {
        // The info object is only looked at again when the compilation-info cache is empty or
        // deleted, so a valid cached entry is returned without touching FailsafeInfoCore.
        if(m_FailsafeCompilationInfoCore == null || m_FailsafeCompilationInfoCore.IsDeleted)
        {
          // SingleOrDefault gives null when nothing is linked and throws when more than one
          // compilation info is linked.
          m_FailsafeCompilationInfoCore = HasFailsafeInfoCore
            ? CoreObjectCollectionExtensions.ToListAndDispose(
              FailsafeInfoCore.GetLinkedObjects(FailsafeInfo.FailsafeInfoToCompilationInfos))
            .SingleOrDefault()
            : null;
        }
        return m_FailsafeCompilationInfoCore != null;
      }
    }
    public IFailsafeCompilationInfo FailsafeCompilationInfo
    {
      get { return ResolveFailsafeCompilationInfoCore().GetAttributeSet<IFailsafeCompilationInfo>(); }
    }
    public IGenericAttributeSet FailsafeCompilationInfoExpando
    {
      get { return ResolveFailsafeCompilationInfoCore().GetGenericAttributeSet<IFailsafeCompilationInfoExpando>(true); }
    }

    private ICoreObject ResolveFailsafeCompilationInfoCore()
    {
      if(!HasFailsafeCompilationInfo)
        throw new InvalidOperationException(
          "The model has no FailsafeCompilationInfo. Please ask HasFailsafeCompilationInfo before!");
      // HasFailsafeCompilationInfo has just refreshed a deleted entry, so this branch runs only if
      // the object was deleted in between; Single then requires exactly one linked object.
      if(m_FailsafeCompilationInfoCore.IsDeleted)
      {
        m_FailsafeCompilationInfoCore = FailsafeInfoCore.GetLinkedObjects(FailsafeInfo.FailsafeInfoToCompilationInfos)
          .ToListAndDispose()
          .Single();
      }
      return m_FailsafeCompilationInfoCore;
    }
  }
}
