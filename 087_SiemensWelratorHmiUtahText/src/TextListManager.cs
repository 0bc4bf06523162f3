/*
 * Manages text list objects and places them in the project tree: a special "Lists" folder under a
 * device, a default folder inside it, and text lists as the type held by that default folder. It
 * also adds text image ranges to the types allowed for "for all" operations and keeps instance
 * icons as they are.
 */
using System.Collections;
using DevExpress.Data.Filtering;
using Siemens.Welrator.Hmi.Utah.Common;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Base.Typeconverter;
using Siemens.Welrator.Hmi.Utah.Common.Base.datatypes;
using Siemens.Welrator.Hmi.Utah.Common.Globalization;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;
using Siemens.Welrator.Hmi.Utah.Device;

namespace Siemens.Welrator.Hmi.Utah.Text
{
  [UtahManager]
  [UtahLocal]
  public class TextListManager : HmiObjectManager
  {
    public TextListManager()
      : base(typeof (HmiTextList))
    {
    }

    public override void AddFolderInformation(IFolderInfo folderInfo)
    {
      // SubId tells the levels apart: the device root (SubId 0) gets the Lists folder with SubId
      // 1, and that folder (SubId 1) gets the default folder with SubId 0.
      if (folderInfo.Id.HmiType == TypeResolver.Device && folderInfo.Id.SubId == 0)
        folderInfo.AddFolder(TypeResolver.TextList, 1, FolderTypes.Special, "Lists");
      else if (folderInfo.Id.HmiType == TypeResolver.TextList && folderInfo.Id.SubId == 1)
        folderInfo.AddFolder(TypeResolver.TextList, 0, FolderTypes.Special, this.GetDefaultFolderName(), false);
      else
      {
        // Only the special text list folder with SubId 0 may hold text lists; any other folder,
        // including a non-special text list folder with SubId 0, gets nothing.
        if (folderInfo.Id.HmiType != TypeResolver.TextList || folderInfo.Id.FolderType != FolderTypes.Special || folderInfo.Id.SubId != 0)
          return;
        folderInfo.AddType(TypeResolver.TextList);
      }
    }

    public override ArrayList AddForAllAllowedHmiTypes(ArrayList forAllAllowedHmiTypes)
    {
      // The passed list is changed in place and also returned, so the caller sees the addition
      // either way.
      forAllAllowedHmiTypes.Add((object) TypeResolver.TextImageRange);
      return forAllAllowedHmiTypes;
    }

    public override InstanceIconUsages InstanceIconUsage
    {
      get
      {
        return InstanceIconUsages.IsKeptOriginal;
      }
    }
  }
}
