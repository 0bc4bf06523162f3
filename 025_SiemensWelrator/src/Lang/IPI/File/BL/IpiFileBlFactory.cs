/*
 * Picks a business logic proxy by the core object's type id: IpiInstance objects get an
 * IpiInstanceProxy with a PropertyContainerExtender over the same core object, and IpiType objects
 * get an IpiTypeProxy. Any other type yields null. Every proxy receives the working context given
 * at construction.
 */
using Siemens.Automation.CommonServices.IPI.File.Model;
namespace Siemens.Welrator.Lang.IPI.File.BL
{
    internal sealed class IpiFileBlFactory : IFileBlFactory, Siemens.Welrator.Lang.IPI.BL.IIpiBusinessLogicFactory
    {
        private readonly Siemens.Automation.Basics.IWorkingContext m_WorkingContext;

        internal IpiFileBlFactory(Siemens.Automation.Basics.IWorkingContext workingContext) => this.m_WorkingContext = workingContext;

        public Siemens.Welrator.Lang.IPI.BL.IIpiBusinessLogicObject CreateBusinessLogicObject(Siemens.Automation.ObjectFrame.ICoreObject coreObject)
        {
            Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo objectType = coreObject.GetObjectType();
            if (objectType.Id == Siemens.Welrator.Lang.IPI.File.Model.IpiInstance.TypeId)
                return (Siemens.Welrator.Lang.IPI.BL.IIpiBusinessLogicObject) new IpiInstanceProxy(this.m_WorkingContext, coreObject, (Siemens.Automation.Basics.DataBinding.IPropertyContainerExtender) new PropertyContainerExtender(coreObject));
            if (objectType.Id == Siemens.Welrator.Lang.IPI.File.Model.IpiType.TypeId)
                return (Siemens.Welrator.Lang.IPI.BL.IIpiBusinessLogicObject) new IpiTypeProxy(this.m_WorkingContext, coreObject);
            // Callers get null for unrecognised types and have to allow for it.
            return (Siemens.Welrator.Lang.IPI.BL.IIpiBusinessLogicObject) null;
        }
    }
}
