/*
 * Turns project option entries into a caller-supplied stream and reads them back from one.
 */
using System.Collections.Generic;
using System.IO;

namespace Siemens.Welrator.Lang.Code.Services.ProjectOptions.Impl;

internal interface IProjectOptionSerializer
{
    IEnumerable<ProjectOptionEntry> Deserialize(Stream serializationStream);
    
    void Serialize(Stream serializationStream, IEnumerable<ProjectOptionEntry> entries);
}
