/*
 * Registers an IpiFileBlFactory as the IFileBlFactory service of its working context when
 * attached, then uses that service to build business logic for core objects and bind it to them.
 * It also hands out builders for IPI types and instances and turns them back into core objects,
 * using each builder's parent and create params with the generated model creation helpers.
 * Initialization is passed on to any custom initializer carried in the init params. OnAttach has
 * to run before CreateBusinessLogicObject, because the latter fetches the service that OnAttach
 * registers.
 */
namespace Siemens.Welrator.Lang.IPI.File.BL
{
    internal sealed class BusinessLogicObjectFactory : Siemens.Welrator.Lang.Common.Toolbox.AbstractDlc, Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObjectFactory, IFileCoreObjectFactory, Siemens.Automation.ObjectFrame.BusinessLogic.IInitializeHook, Siemens.Automation.ObjectFrame.BusinessLogic.ICoreHook
    {
        /// <summary>
        /// The cast requires the working context to also be an IServiceContainer, or an
        /// InvalidCastException is thrown. The registered factory keeps this same context for the
        /// proxies it creates.
        /// </summary>
        protected override bool OnAttach()
        {
            ((System.ComponentModel.Design.IServiceContainer) base.WorkingContext).AddService(typeof (IFileBlFactory), new IpiFileBlFactory(base.WorkingContext));
            return true;
        }

        /// <summary>
        /// Returns a new factory, so no state carries over from this instance.
        /// </summary>
        protected override Siemens.Automation.Basics.IDlc OnRequestNewInstance() => new BusinessLogicObjectFactory();

        public Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject CreateBusinessLogicObject(Siemens.Automation.ObjectFrame.ICoreObject coreObject, int serviceCookie)
        {
            // The service lookup depends on the registration made in OnAttach. The factory's
            // result is cast to IIpiBusinessLogicObject and reused for the binding and the return
            // value.
            Siemens.Welrator.Lang.IPI.BL.IIpiBusinessLogicObject businessLogicObject = (Siemens.Welrator.Lang.IPI.BL.IIpiBusinessLogicObject) Siemens.Automation.Basics.Extensions.BasicsExtensions.GetService<IFileBlFactory>(base.WorkingContext).CreateBusinessLogicObject(coreObject);
            ((Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicConnector) coreObject).SetBusinessLogic(serviceCookie, (Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject) businessLogicObject);
            return (Siemens.Automation.ObjectFrame.BusinessLogic.IBusinessLogicObject) businessLogicObject;
        }

        /// <summary>
        /// Only ipiTarget is checked for null; usedTypes goes to the builder as given.
        /// </summary>
        public IIpiTypeBuilder GetIpiTypeBuilder(Siemens.Automation.ObjectFrame.ICoreObject ipiTarget, System.Collections.Generic.IEnumerable<Siemens.Automation.ObjectFrame.ICoreObject> usedTypes)
        {
            if (ipiTarget == null)
                throw new System.ArgumentNullException(nameof (ipiTarget));
            return (IIpiTypeBuilder) new IpiTypeBuilder(ipiTarget, usedTypes);
        }

        public IIpiInstanceBuilder GetIpiInstanceBuilder(Siemens.Automation.ObjectFrame.ICoreObject ipiTarget, Siemens.Automation.ObjectFrame.ICoreObject typeDerivedFrom)
        {
            if (ipiTarget == null)
                throw new System.ArgumentNullException(nameof (ipiTarget));
            if (typeDerivedFrom == null)
                throw new System.ArgumentNullException(nameof (typeDerivedFrom));
            return (IIpiInstanceBuilder) new IpiInstanceBuilder(ipiTarget, typeDerivedFrom);
        }

        public Siemens.Automation.ObjectFrame.ICoreObject CreateIpiType(IIpiTypeBuilder typeBuilder)
        {
            if (typeBuilder == null)
                throw new System.ArgumentNullException(nameof (typeBuilder));
            IpiTypeBuilder ipiTypeBuilder;
            // Only the concrete IpiTypeBuilder exposes Parent and GetCreateParams, so builders not
            // created by GetIpiTypeBuilder are rejected with ArgumentException.
            if (!((ipiTypeBuilder = typeBuilder as IpiTypeBuilder) != null))
                throw new System.ArgumentException("Invalid IIpiTypeBuilder object. Only the objects received from IIpiObjectFactory.GetIpiTypeBuilderBuilder() are allowed.", nameof (typeBuilder));
            Siemens.Automation.ObjectFrame.ICoreObject parent = ipiTypeBuilder.Parent;
            Siemens.Automation.ObjectFrame.ICreateParams createParams = ipiTypeBuilder.GetCreateParams();
            // The new type is created in the parent's context, under that parent, with the
            // builder's params.
            return Siemens.Welrator.Lang.IPI.File.Model.IpiType.CreateInstance(parent.Context, parent, createParams);
        }

        public Siemens.Automation.ObjectFrame.ICoreObject CreateIpiInstance(IIpiInstanceBuilder instanceBuilder)
        {
            if (instanceBuilder == null)
                throw new System.ArgumentNullException(nameof (instanceBuilder));
            IpiInstanceBuilder ipiInstanceBuilder;
            // As in CreateIpiType, only the IpiInstanceBuilder from GetIpiInstanceBuilder is
            // accepted.
            if (!((ipiInstanceBuilder = instanceBuilder as IpiInstanceBuilder) != null))
                throw new System.ArgumentException("Invalid IIpiInstanceBuilder object. Only the objects received from IIpiObjectFactory.GetIpiInstanceBuilder() are allowed.", nameof (instanceBuilder));
            Siemens.Automation.ObjectFrame.ICoreObject parent = ipiInstanceBuilder.Parent;
            Siemens.Automation.ObjectFrame.ICreateParams createParams = ipiInstanceBuilder.GetCreateParams();
            return Siemens.Welrator.Lang.IPI.File.Model.IpiInstance.CreateInstance(parent.Context, parent, createParams);
        }

        public void OnInitialize(Siemens.Automation.ObjectFrame.ICoreObject obj, Siemens.Automation.ObjectFrame.IInitializeParams initParams)
        {
            if (initParams == null)
                throw new System.ArgumentNullException(nameof (initParams));
            (initParams.CustomInitializer as Siemens.Automation.ObjectFrame.BusinessLogic.IInitializeHook)?.OnInitialize(obj, initParams);
        }
    }
}
