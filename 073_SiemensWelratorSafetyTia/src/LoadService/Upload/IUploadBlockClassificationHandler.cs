/*
 * Adds a way to register an uploaded core object for creation together with its F block identity.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Tia.LoadService.Upload
{
    internal interface IUploadBlockClassificationHandler : IFBlockCreationClassificationHandler
    {
        void RegisterBlockForCreation(ICoreObject coreObject, FBlockExtensions.FBlockIdentity fBlockIdentity);
    }
}
