/*
 * Bundles the services a load handler needs into one immutable object, so handlers take a single
 * argument instead of eleven. The constructor stores each argument as given, and the get-only
 * properties keep the set fixed afterwards. Consumers that see only the interface can reach ten of
 * these services; the command processor is available only through the concrete class.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.AccessControl.UMAC;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    /// <summary>
    /// The services a load handler is built with, passed as one object (DtoLoadServiceBase below): the members the
    /// load handlers read of it. Internal, as its implementer and the load preview display are.
    /// </summary>
    internal interface IDtoLoadServiceBase
    {
        /// <summary>
        /// The interface has ten members and no CommandProcessor, so code typed against it cannot
        /// reach the command processor.
        /// </summary>
        IFailsafeDevSetting FDevSetting { get; }
        IFOnlineDlc FOnlineDlc { get; }
        ILoadServiceBLFactory LoadServiceBlFactory { get; }
        IFailsafeObjectFactory FObjectFactory { get; }
        IClassifier Classifier { get; }
        IDataRegeneratorFactory DataRegeneratorFactory { get; }
        LoadPreviewMessageDisplay LoadPreviewMessageDisplay { get; }
        ISafetyUmacAuthorization UmacAuthorization { get; }
        ISafetyUmacAction UmacAction { get; }
        IOpennessDownloadProhibitionService OpennessDownloadProhibitionService { get; }
    }

    //Class just used to create our DTO
    //Needed to circumvent SonarQube Constructor way to complex warning
    internal class DtoLoadServiceBase : IDtoLoadServiceBase
    {
        public IFailsafeDevSetting FDevSetting { get; }
        public IFOnlineDlc FOnlineDlc { get; }
        public ILoadServiceBLFactory LoadServiceBlFactory { get; }
        public IFailsafeObjectFactory FObjectFactory { get; }
        public IClassifier Classifier { get; }
        /// <summary>
        /// This is the one property not on the interface, so only holders of the concrete type can
        /// read it.
        /// </summary>
        public ICommandProcessor CommandProcessor { get; }
        public IDataRegeneratorFactory DataRegeneratorFactory { get; }
        public LoadPreviewMessageDisplay LoadPreviewMessageDisplay { get; }
        public ISafetyUmacAuthorization UmacAuthorization { get; }
        public ISafetyUmacAction UmacAction { get; }
        public IOpennessDownloadProhibitionService OpennessDownloadProhibitionService { get; }

        /// <summary>
        /// None of the arguments is null-checked, so a null is stored and only shows up when a
        /// consumer uses that property. Each parameter has a distinct type, so passing two services
        /// in the wrong order fails to compile.
        /// </summary>
        internal DtoLoadServiceBase(IFailsafeDevSetting fDevSetting, 
                                    IFOnlineDlc fOnlineDlc,
                                    ILoadServiceBLFactory loadServiceBlFactory,
                                    IFailsafeObjectFactory fObjectFactory, 
                                    IClassifier classifier,
                                    ICommandProcessor commandProcessor, 
                                    IDataRegeneratorFactory dataRegeneratorFactory, 
                                    LoadPreviewMessageDisplay loadPreviewMessageDisplay, 
                                    ISafetyUmacAuthorization umacAuthorization, 
                                    ISafetyUmacAction umacAction, 
                                    IOpennessDownloadProhibitionService opennessDownloadProhibitionService)
        {
            // Get-only auto-properties can be assigned only in the constructor, so each reference
            // stays the same for the object's lifetime.
            FDevSetting = fDevSetting;
            FOnlineDlc = fOnlineDlc;
            LoadServiceBlFactory = loadServiceBlFactory;
            FObjectFactory = fObjectFactory;
            Classifier = classifier;
            CommandProcessor = commandProcessor;
            DataRegeneratorFactory = dataRegeneratorFactory;
            LoadPreviewMessageDisplay = loadPreviewMessageDisplay;
            UmacAuthorization = umacAuthorization;
            UmacAction = umacAction;
            OpennessDownloadProhibitionService = opennessDownloadProhibitionService;
        }
    }
}
