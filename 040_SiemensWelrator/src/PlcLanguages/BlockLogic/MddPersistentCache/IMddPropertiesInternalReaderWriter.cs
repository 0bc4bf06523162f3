/*
 * Converts descriptions to and from XML blobs. Reading may yield null, while writing returns a
 * non-nullable blob.
 */
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.MddPersistentCache;

internal interface IMddPropertiesInternalReaderWriter
{
    IMddPropertiesInternal? TryReadMddFromBlob(CoreXmlBlob blob);

    CoreXmlBlob WriteMddToBlob(IMddPropertiesInternal properties);
}
