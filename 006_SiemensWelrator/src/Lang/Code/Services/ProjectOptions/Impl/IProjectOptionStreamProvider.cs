using System.IO;

namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl;

// Provides a stream to RW ProjectOptionData
internal interface IProjectOptionStreamProvider
{
    // The stream where to write the ProjectOptionData
    Stream CreateOutStream();
    
    // The stream where to read the ProjectOptionData
    Stream CreateInStream();
}
