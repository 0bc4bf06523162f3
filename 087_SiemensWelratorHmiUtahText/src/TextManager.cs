/*
 * Manages text objects. It creates their persistence objects and puts the default text folder
 * under the root text language folder. It finds the font list manager through the manager host
 * only when first needed and drops that cached reference on a detach that cannot be cancelled.
 * After a database load it rebuilds back references of formatted texts. When a text is copied as a
 * reference, it matches the copied text's format to the target property and resets its text type.
 */
using System;
using System.ComponentModel;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Base.BaseImplementations;
using Siemens.Welrator.Hmi.Utah.Database.Base;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.Project;

namespace Siemens.Welrator.Hmi.Utah.Text
{
  [UtahManager]
  [UtahLocal]
  public class TextManager : BaseTextManager, INonReusableCopySupport
  {
    /// <summary>
    /// Filled by FontListManager on first use and cleared in DoPreDetach only when canCloseQuery is
    /// false.
    /// </summary>
    private IFontListManager fontListManager;

    public TextManager()
      : base(typeof (HmiText))
    {
    }

    public override IHmiPersistObject GetHmiPersistObject(PersistObjectCreateContext context)
    {
      return (IHmiPersistObject) new BaseTextPersistObject(this.HmiType);
    }

    public override void AddFolderInformation(IFolderInfo folderInfo)
    {
      // Only the root language folder (SubId 0) receives the default text object folder; other
      // folders are left unchanged.
      if (folderInfo.Id.HmiType == TypeResolver.TextLanguage && folderInfo.Id.SubId == 0)
      {
        folderInfo.AddFolder(TypeResolver.TextObject, 0, FolderTypes.Special, this.GetDefaultFolderName(), false);
      }
    }

    protected override PreDetachResult DoPreDetach(bool canCloseQuery)
    {
      if (!canCloseQuery)
        this.fontListManager = (IFontListManager) null;
      return base.DoPreDetach(canCloseQuery);
    }

    [NotScan]
    public override System.Type LanguageType
    {
      get
      {
        return TypeResolver.TextLanguage;
      }
    }

    internal IFontListManager FontListManager
    {
      get
      {
        // The result stays null if there is no manager host service or it has no font list
        // manager, and the lookup is tried again on the next get.
        if (this.fontListManager == null)
        {
          if (this.Context.GetService(typeof (IManagerHost)) is IManagerHost service)
            this.fontListManager = service[TypeResolver.TextFontList] as IFontListManager;
        }
        return this.fontListManager;
      }
    }

    protected override void LoadFromDatabaseFinished()
    {
      base.LoadFromDatabaseFinished();
      // The selector limits the static collection to texts whose IsFormattedText is 1. Each
      // formatted text then rebuilds its back references from its own referenced objects.
      MemberSelector objSelector = new MemberSelector((IMemberSelectorFilter) new ExcludeFilter(true, false, true), (IMemberSelectorFilter) new StringFilter("IsFormattedText = 1"), (string) null);
      IHmiObjectCollection staticCollection = this.GetStaticCollection((IHmiObjectCollectionEventFilter) new HmiObjectCollectionEventFilter(EventTypes.IsEmpty, (string[]) null, false), (IHmiObjectMemberSelector) objSelector, true);
      if (staticCollection != null)
      {
        if (0 < staticCollection.Count)
        {
          foreach (object hmiObject in staticCollection)
          {
            if (((IHmiObject) hmiObject).BaseHmiObject is FormattedBaseText baseHmiObject)
              baseHmiObject.MigrationAddBackReferences(baseHmiObject.ReferencedHmiObjects);
          }
        }
        // The collection is disposed whenever it was obtained, even if it held no items.
        staticCollection.Dispose();
      }
    }

    public bool PreCopyAsReference(ICopier copier, IHmiObject target, object referencingObject, PropertyDescriptor property, IHmiObject source)
    {
      return false;
    }

    public bool PostCopyAsReference(ICopier copier, IHmiObject target, object referencingObject, PropertyDescriptor property, IHmiObject source)
    {
      // The target format comes first from the text the property currently points to. Only if that
      // cannot be resolved to a BaseText does the code fall back to the property's
      // TextObjectPropertiesAttribute.
      BaseText baseText = (BaseText) null;
      if (property != null)
      {
        object propertyValue = property.GetValue(referencingObject);
        if (propertyValue is HmiObjectHandle)
          baseText = ((HmiObjectHandle) propertyValue).GetHmiObject(this.Context) as BaseText;
      }
      object isFormattedText = (object) null;
      if (baseText != null)
        isFormattedText = baseText.IsFormattedText;
      else if (property != null && property.Attributes != null && property.Attributes[typeof (TextObjectPropertiesAttribute)] is TextObjectPropertiesAttribute propertiesAttribute)
        isFormattedText = propertiesAttribute.IsFormattedText;
      // When a format was found and the source differs, the source is converted in place. For
      // example, a plain source copied into a property whose text is formatted becomes formatted.
      if (isFormattedText != null && isFormattedText is bool)
      {
        if (source is IHmiText hmiText && ((IBaseText) hmiText).IsFormattedText != (bool) isFormattedText)
          ((IFormattedBaseText) hmiText).ConvertText((bool) isFormattedText);
      }
      // Whatever the format, any BaseText source has its text type reset to Undefined, and the
      // method returns false in every case.
      if (source is BaseText)
        ((BaseText) source).ChangeTextType(TextTypeId.Undefined, false);
      return false;
    }
  }
}
