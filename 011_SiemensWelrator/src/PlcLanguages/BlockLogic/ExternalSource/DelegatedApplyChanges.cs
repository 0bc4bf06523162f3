/*
 * Callback that applies external data changes described by a SourceCoreFile.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.ExternalSource
{
    internal delegate void DelegateApplyExternalDataChanges( SourceCoreFile coreFileInfos );
}
