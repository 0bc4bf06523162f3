/*
 * Writes the type instance mapping record into an ES source-info writer. EStoAS forwards to
 * TransformEStoAS, which stamps the download time as last modified, stores the mapping table built
 * by the load context as the main container, and records the table's length as the load memory
 * size. Each step returns on the first failed result, so later setters are skipped.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model;
using Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.Transformator;
using Siemens.Welrator.Lang.Utilities;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v01;
using Siemens.Welrator.Lang.Loader.AsomWriter.DACPrivate.ASOM_v02;
using Siemens.Welrator.Lang.Model.Extensions;

namespace Siemens.Welrator.Lang.Load.DOL.Online.Plus.Download.Transform.ASOM_v02
{
    internal class TypeInstanceMapping : Transformer<SWObject>
    {
        public TypeInstanceMapping()
        {
            Parent = new SWObject();
        }

        public override IDataAccessResult EStoAS(ICoreObject esObject, IASObjectSimpleWriter writer, ILoadContextWithoutOms transformator)
        {
            return TransformEStoAS(esObject, writer, transformator);
        }

        internal override IDataAccessResult TransformEStoAS(ICoreObject esObject, IASObjectSimpleWriter simpleWriter, ILoadContextWithoutOms transformator)
        {
            // Null arguments throw before anything is written, and a writer without
            // IEsSourceInfoWriter throws at the type check.
            Guard.ThrowIfArgumentIsNull(simpleWriter, "simpleWriter");
            Guard.ThrowIfArgumentIsNull(transformator, "transformator");

            var writer = Guard.ThrowIfArgumentIsNotOfType<IEsSourceInfoWriter>(simpleWriter, "simpleWriter");

            DateTime downloadDateTime = transformator.DownloadTimestamp;
            IDataAccessResult result = writer.SetLastModified(downloadDateTime);
            if (result.Failed) return result;
            
            var mappingTable = transformator.CreateMappingTable();
            result = writer.SetMainContainer(mappingTable);
            if (result.Failed) return result;

            // The table's LongLength is narrowed to uint; for example, a 512-element table gives
            // 512.
            UInt32 loadMemory = (uint)mappingTable.LongLength;
            result = writer.SetLoadMemorySize(loadMemory);
            return result;
        }
    }
}
