/*
 * Creates the online regeneration data and the regenerators that work on it.
 * CreateOnlineRegenerationData and CreateSafetyUnitOnlineRegenerationData each build an
 * IOnlineRegenerationData from the online service, the CPU and the online program info. That
 * object is the input the upload and post-upload creators take, and both return a sequence of
 * IDataRegenerator.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService.Factories
{
    internal interface IDataRegeneratorFactory
    {
        /// <summary>
        /// Unlike the post-upload creator, this one also takes the load service data.
        /// </summary>
        IEnumerable<IDataRegenerator> CreateUploadOnlineDataRegenerator(IOnlineRegenerationData onlineRegenerationData, ILoadServiceData loadServiceData);
        IEnumerable<IDataRegenerator> CreatePostUploadOnlineDataRegenerator(IOnlineRegenerationData onlineRegenerationData);
        IOnlineRegenerationData CreateOnlineRegenerationData(IFailsafeOnlineService failsafeOnlineService,IFCpu fCpu, IFailsafeProgramInfo fOnlineProgramInfo);
        IOnlineRegenerationData CreateSafetyUnitOnlineRegenerationData(IFailsafeOnlineService failsafeOnlineService, IFCpu fCpu, IFailsafeProgramInfo fOnlineProgramInfo);
    }
}
