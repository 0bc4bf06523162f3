using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.Basics.Basics
{
    /// <summary>
    /// A configuration service: a DLC that the hardware configuration calls, for the objects of the tags it is
    /// registered for, when their links or attributes change, when a method runs on them and when they are
    /// exchanged. Each hook does nothing unless the service overrides it.
    /// </summary>
    /// <typeparam name="T">The service itself.</typeparam>
    public abstract class ConfigServiceBase<T> : DlcBase, IConfigActionService where T : ConfigServiceBase<T>
    {
        /// <summary>A link of the object was created; the business logic may update what depends on it.</summary>
        public virtual void OnLinkCreatedForUpdateBL(ObjectId objectId, ICoreObject coreObject, string tag, IChangedLinks changedLinks)
        {
        }

        /// <summary>A link of the object was created; the service may write to the model.</summary>
        public virtual void OnLinkCreatedForWrite(ObjectId objectId, ICoreObject coreObject, string tag, IChangedLinks changedLinks)
        {
        }

        public virtual void OnLinkDeletedForUpdateBL(ObjectId objectId, ICoreObject coreObject, string tag, IChangedLinks changedLinks)
        {
        }

        public virtual void OnLinkDeletedForWrite(ObjectId objectId, ICoreObject coreObject, string tag, IChangedLinks changedLinks)
        {
        }

        public virtual void OnAttributeChangedForWrite(ObjectId objectId, ICoreObject coreObject, string tag, IChangedAttributes changedAttributes)
        {
        }

        /// <summary>A step of a method called on the object.</summary>
        public virtual void DoMethod(IConfigObject configObject, string tag, IMethodData methodData, int stepNumber)
        {
        }

        /// <summary>The object is being created; the service may register steps with the creation's action manager.</summary>
        public virtual void OnCreateInit(IConfigObject configObject, string tag, IActionManager createManager, ICreateActionData createData)
        {
        }

        /// <summary>The object is being copied (pasted); the service may register steps with the copy's action manager.</summary>
        public virtual void OnCopyInit(IConfigObject configObject, string tag, IActionManager copyManager, IPasteActionData copyData)
        {
        }

        /// <summary>The object is being moved; the service may register steps with the move's action manager.</summary>
        public virtual void OnMoveInit(IConfigObject configObject, string tag, IActionManager moveManager, IPasteActionData moveData)
        {
        }

        /// <summary>The object is being exchanged; the service may register steps with the exchange's action manager.</summary>
        public virtual void OnExchangeInit(IConfigObject configObject, string tag, IActionManager exchangeManager, IExchangeActionData exchangeData)
        {
        }
    }
}
