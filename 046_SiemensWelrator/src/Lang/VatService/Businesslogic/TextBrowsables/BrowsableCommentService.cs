using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Welrator.Lang.VatService.Businesslogic.StorageHandling;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.VatService.Businesslogic.TextBrowsables
{
  internal class BrowsableCommentService : DlcBase, IBusinessLogicObjectFactory
  {
    /// <summary>
    /// This method is responsible for creating a <see cref="IBusinessLogicObject">businesslogic object</see>
    /// for a DLCObject. 
    /// </summary>
    /// <param name="coreObject">DLCObject for which a <see cref="IBusinessLogicObject">businesslogic object</see> has to be created.</param>
    /// <param name="serviceCookie">
    /// If the ObjectServices are rebuild this will be incremented.
    /// </param>
    /// <returns>An instance of a <see cref="IBusinessLogicObject">businesslogic object</see></returns>
    public IBusinessLogicObject CreateBusinessLogicObject(Automation.ObjectFrame.ICoreObject coreObject, int serviceCookie)
    {
      // Returns no business logic object for references or deleted objects. This matches the
      // constructor, which would throw for them.
      if (coreObject.IsTRef || coreObject.IsDeleted)
        return null;

      return new CommentBusinessLogicObject(coreObject);
    }
  }
}
