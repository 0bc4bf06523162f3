/*
 * Helpers for storing block interface parts: mapping a section to a part kind, copying timestamps
 * onto a declaration, choosing the container that holds its parts, renaming parts, and moving
 * version elements back into the make sequence. InterfaceModelMeta caches three attribute-set
 * descriptions, taken from the meta info of the first part passed to Prepare. Its properties
 * return null until Prepare has run once.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLInternal.Block;
using Siemens.Welrator.Lang.CrossReference.Interfaces;
using Siemens.Welrator.Lang.Make;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Automation.Opns.DataExchange;
using Siemens.Welrator.Lang.BlockInterface.Interfaces.Internal;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
  static internal class XmlPartUtility
  {
    static public InterfacePartKind GetKind(Section section)
    {
      // The offset of the section from Section.Input is added to InterfacePartKind.Input, so the
      // section two past Input maps to the kind two past Input; both enums must list these members
      // in the same order.
      return (InterfacePartKind)((byte)InterfacePartKind.Input + (byte)(section - Section.Input));
    }

    internal static void CopyTimeStamps(ICoreObject source, IDeclaration target, bool blockCreation)
    {
      Timestamps mask = Timestamps.All; // Copy all timestamps by default
      if (target.IsLibraryBlockOrIDB)
        mask &= ~Timestamps.CreationTimestamp; // For libblocks and IDBs this timestamp is prohibited.

      // A data block's interface timestamp is copied only while the block is being created.
      if (!blockCreation && target.BlockTypeFamily == BlockTypeFamily.DataBlock)
        mask &= ~Timestamps.InterfaceTimestamp;

      target.RefreshOffsetsFlag();
      target.BlockTimestamps.Copy(source.GetIECPLObject(), mask);
    }

    static public ICoreObject GetPartContainer(IDeclaration decl)
    {
      ICoreObject target = decl.Target;
      // The library container is used when there is no target, while system library creation is
      // active, or for a library element outside offline scope; the context is masked to its
      // programming-language bits.
      if (target == null || BlockInterfaceContext.IsCreateSysLibActive || !decl.IsScopeOffline && decl.CoreObject.IsLibElement())
        return InterfaceModelHelper.GetLibraryPartContainer(decl.CoreObject.Context, ModelHelper.GetContext(decl, false) & InterfaceContext.ProgLanguageMask);
      if (target.IsTypeOf(Siemens.Automation.DomainModel.CardReaderSlotData.FullName))
        return InterfaceModelHelper.GetCardReaderPartContainer(target);
      return InterfaceModelHelper.GetPartContainer(target);
    }


    static public void MakeStructNameUnique(ICoreObject newPart, int index)
    {
      MakeNameUnique(newPart, index, "Struct");
    }

    private static void MakeNameUnique(ICoreObject newPart, int index, string kind)
    {
      ICoreAttributes attrs = newPart.GetCoreAttributes();
      string name = attrs.Name;
      // The part before the first colon at or after index 8 is replaced, so with index 3 the name
      // becomes "BI:Struct3" plus the colon and the rest; if there is no such colon, Substring(-1)
      // throws.
      attrs.Name = "BI:" + kind + index.ToString() + name.Substring(name.IndexOf(':', 8));
    }

    public static void ResortIntoMakeSequenceWhenTRefResolved(IDeclaration decl, ICoreObject root)
    {
      List<int> seqlist = new List<int>();

      foreach (var obj in InterfaceModelHelper.EnumerateAllVersionElements(decl.CoreObject))
      {
        if (obj != root)
        {
          var attrs = obj.GetCoreAttributes();

          string name = attrs.Name;
          // The prefix up to the first colon becomes "xBIVE:"; a name without a colon keeps all of
          // its text, since IndexOf gives -1 and Substring starts at 0.
          attrs.Name = "xBIVE:" + name.Substring(name.IndexOf(':') + 1);

          // store the value of "MakeSeqId" to resort VE in case TRef is resolved
          IGenericAttributeSet oa = obj.GetExpandoAttributes();
          // Each non-root element's MakeSeqId, 0 if absent, is collected in enumeration order
          // before the attribute is cleared.
          seqlist.Add(oa.GetAttribute<int>("MakeSeqId", 0));
          oa.SetAttribute("MakeSeqId", null);
        }
      }

      // Resort stored VE into MakeSequence.
      if (seqlist.Count != 0)
      {
        // The make service is asked only when at least one element besides the root was found.
        IMakeInternal maker = decl.PLC.Services.Get<IMakeInternal>();
        maker.ResortIntoSequence(decl.CoreObject, seqlist);
      }
    }
  }

  static internal class InterfaceModelMeta
  {
    static IAttributeSetInfo s_InterfacePartDataInfo, s_VersionDataInfo, s_CoreAttributesInfo;
    public static IAttributeSetInfo Prepare(this ICoreObject part)
    {
      // All three fields are set together, so checking one is enough to know the cache is filled.
      if (s_VersionDataInfo == null) // We prepare all and base on the VersionDataInfo not beeing NULL
      {
        IMetaInfo metaInfo = part.Context.Meta;

        s_CoreAttributesInfo = metaInfo.GetAttributeSet(typeof(ICoreAttributes).FullName);
        s_VersionDataInfo = metaInfo.GetAttributeSet(typeof(IInterfaceVersionData).FullName);
        s_InterfacePartDataInfo = metaInfo.GetAttributeSet(typeof(IInterfacePartData).FullName);
      }
      return s_InterfacePartDataInfo;
    }
    public static IAttributeSetInfo InterfacePartDataInfo { get { return s_InterfacePartDataInfo; } }
    public static IAttributeSetInfo VersionDataInfo { get { return s_VersionDataInfo; } }
    public static IAttributeSetInfo CoreAttributesInfo { get { return s_CoreAttributesInfo; } }
  }

}
