/*
 * Turns expando links on FailsafeInfo objects whose names start with "CoverCpuToCoverSchema" into
 * links on the target. For each such entry, the old linked object is mapped to its upgraded
 * counterpart through the injected ISplClientModelUpgrade. The upgraded object is then added under
 * FailsafeInfoToCoverSchemaCodeBlocks, and the expando entry is set to null. Source and target
 * types are the same FailsafeInfo type, and the resolver is built with an empty relation list.
 */
using System;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Upgrade.DOL.SplClientUpgrade;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.DomainSpecificTasks
{
  class FailsafeInfoConvertExpandoTasks : ModelRelocatorBusinessLogicBaseTask
  {
    private readonly ISplClientModelUpgrade m_SplClientModelUpgrade;

    public FailsafeInfoConvertExpandoTasks(ISplClientModelUpgrade splClientModelUpgrade)
    {
      // The upgrade service is required because MoveExpandoLink uses its object mappings for every
      // moved link.
      if (splClientModelUpgrade == null)
      {
        throw new ArgumentNullException("splClientModelUpgrade");
      }
      m_SplClientModelUpgrade = splClientModelUpgrade;
    }

    protected override Type OldSourceType
    {
      get { return typeof(Siemens.Welrator.FPlus.FEngine.Interface.Model.FailsafeInfo); }
    }

    protected override Type OldTargetType
    {
      get { return typeof(Siemens.Welrator.FPlus.FEngine.Interface.Model.FailsafeInfo); }
    }

    protected override ISourceToTargetResolver SourceToTargetResolver
    {
      get { return new SourceToTargetRelationResolver(new RelationId[0]); }
    }

    protected override void ConvertData(ICoreObject sourceObject, ICoreObject targetObject)
    {
      var attributeSet = sourceObject.GetGenericAttributeSet<Siemens.Welrator.FPlus.FEngine.Interface.Model.IPersistentFailsafeEx>(false);
      // A null attribute set leaves the target untouched.
      if (attributeSet != null)
      {
        // Names are filtered with OfType<string>, so entries that are not strings are skipped. The
        // prefix match is case-sensitive.
        foreach (var expandoLink in attributeSet.Names.OfType<string>().Where(t => t.StartsWith("CoverCpuToCoverSchema")))
        {
          MoveExpandoLink(targetObject, attributeSet, expandoLink);
        }
      }
    }

    private void MoveExpandoLink(ICoreObject targetObject, IGenericAttributeSet expando, string link)
    {
      var oldLinkedObject = (ICoreObject)expando.GetAttribute(link);
      var newLinkedObject = m_SplClientModelUpgrade.ObjectMappings.GetNewUpgradeObjectFor(oldLinkedObject);
      // A link whose upgraded object is a TRef is not added to the target, but its expando entry
      // is still cleared below.
      if (!newLinkedObject.IsTRef)
      {
        targetObject.AddLink(FailsafeInfo.FailsafeInfoToCoverSchemaCodeBlocks, newLinkedObject);
      }
      // The entry is cleared in every case, so the old link does not remain on the expando after
      // conversion.
      expando.SetAttribute(link, null);
    }
  }
}
