/*
 * Business logic object for a VarItemContainer core object that builds comment browsables on
 * request. The constructor rejects null, TRef and deleted objects as well as objects of any other
 * type. GetService offers only ITextBrowsableFactory. CreateTextBrowsable first gets the core
 * object's own text browsable. It then loads the table storage from the container's parent and
 * finds the line whose UId is the attribute name. It wraps all three in a CommentBrowsable, and it
 * returns null when the base text browsable or the line is missing.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.Debugging;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.VatService.Helpers;
using Siemens.Welrator.PlcLanguages.VatService.Exceptions;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.TextBrowsables
{
	/// <summary>
	/// Comment business logic object
	/// </summary>
	internal sealed class CommentBusinessLogicObject : IBusinessLogicObject, Automation.ObjectFrame.ITextBrowsableFactory
	{
    public CommentBusinessLogicObject(ICoreObject coreObject)
    {
      if (coreObject == null)
        throw new ArgumentNullException("coreObject");

      // This is the same test BrowsableCommentService makes before it constructs this object, and
      // here it throws instead of returning null.
      if (coreObject.IsTRef || coreObject.IsDeleted)
        throw new ArgumentException("Object cannot be handled as it is already deleted.", "coreObject");

      // check if VarItemContainer type
      if (!coreObject.IsTypeOf(VarItemContainerData.FullName))
        throw new ArgumentException("Object of type '" + coreObject.GetObjectType().FullName + "' cannot be handled.", "coreObject");

      CoreObject = coreObject;
    }

    public ICoreObject CoreObject { get; set; }

    public object GetService(Type serviceType)
    {
      if (serviceType == typeof(Automation.ObjectFrame.ITextBrowsableFactory))
        return this;

      return null;
    }

    public IBrowsable CreateTextBrowsable(ICoreObject referenceObject, AttributeSetId attributeSetId, 
      string attributeName, string[] hierarchyLayers)
    {
      if (referenceObject == null)
        throw new ArgumentNullException("referenceObject");

      // This is a reference comparison, so only the exact core object this instance was built for
      // is accepted.
      if (referenceObject != CoreObject)
        throw new ArgumentException("ReferenceObject is not the expected CoreObject: ReferenceObject-ID="
          + referenceObject.Id + ", expected CoreObject-ID=" + CoreObject.Id, "referenceObject");
      
      // An empty name is rejected with ArgumentNullException as well.
      if (String.IsNullOrEmpty(attributeName))
        throw new ArgumentNullException("attributeName");

      // The real text browsable comes from the reference object's own core service, and this class
      // only wraps its result.
      var textBrowsableFactory = (Automation.ObjectFrame.ITextBrowsableFactory)referenceObject.GetCoreService(typeof(Automation.ObjectFrame.ITextBrowsableFactory));

      IBrowsable textBrowsable = textBrowsableFactory.CreateTextBrowsable(referenceObject, attributeSetId, attributeName, hierarchyLayers);
      if (textBrowsable == null)
        return null;

      // Each call builds a new VarTableStorage from the container's parent, with null as the
      // second argument.
      var tableStorage = LoadVarTableStorage();
      
      var varLinestorage = GetVarLineStorageFrom(tableStorage, attributeName);
      if (varLinestorage == null)
        return null;

      return new CommentBrowsable(textBrowsable, tableStorage, varLinestorage);
    }

    private IVarTableStorage LoadVarTableStorage()
    {
      var importCoreObject = CoreObject.GetParent();
      if (importCoreObject == null)
        throw new VatServiceInvalidOperationException("Cannot obtain VarTableData CoreObject from VarItemContainerData CoreObject.");

      return new VarTableStorage(importCoreObject, null);
    }

    private IVarLineStorage GetVarLineStorageFrom(IVarTableStorage storage, string attributeName)
    {
      // The attribute name must be the line UId in text form, and a result of 0 is rejected, which
      // is also the default given here, so UId 0 can never be looked up.
      int uid = ValueTypeConverter.ToType<int>(attributeName, 0);
      if (uid == 0)
        throw new ArgumentException("Cannot parse the UId of a VarLineStorage from the given string " + attributeName + ".", "attributeName");

      var lineCollection = storage.GetVarLineCollectionStorage();
      // A UId that is not in the line collection returns null rather than throwing, so the caller
      // returns no browsable.
      int index = lineCollection.IndexOf(uid);
      if (index == -1)
        return null;

      return lineCollection[index];
    }
  }
}
