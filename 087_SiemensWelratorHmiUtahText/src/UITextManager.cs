/*
 * Manager for HmiUIText objects. It creates a BaseTextPersistObject for that type, reports
 * TextHmiUiLanguage as its language type, and adds one required UI text folder under the text
 * language node.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
  using Common.Base;
  using System;

  [UtahManagerAttribute]
  [UtahLocalAttribute]
  public class UITextManager: BaseTextManager
  {
    public UITextManager()
      : base(typeof(HmiUIText))
    {
    }

    public override IHmiPersistObject GetHmiPersistObject(PersistObjectCreateContext context)
    {
      BaseTextPersistObject bo = new BaseTextPersistObject(HmiType);

      return bo;
    }

    [NotScan]
    public override Type LanguageType
    {
      get { return TypeResolver.TextHmiUiLanguage; }
    }
    
    /// <summary>
    /// Only the text language node with SubId 0 gets the folder; any other folder id gets nothing.
    /// </summary>
    public override void AddFolderInformation(IFolderInfo folderInfo)
    {
      //Knoten "Alle Anzeigetxte"
      if (folderInfo.Id.HmiType == TypeResolver.TextLanguage && folderInfo.Id.SubId == 0) 
      {
        folderInfo.AddFolder(TypeResolver.UITextObject, 0, FolderTypes.Required, GetDefaultFolderName(null), false);
      }
    }
  }
}
