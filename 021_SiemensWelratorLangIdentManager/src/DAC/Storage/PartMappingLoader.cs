/*
 * Returns the part mapping text for a context: the context's options when it needs reorganization,
 * otherwise the full text of its data container stream.
 */
namespace Siemens.Welrator.Lang.IdentManager.DAC.Storage
{
    using System;
    using System.IO;

    using Siemens.Welrator.Lang.IdentManager.DAC.Storage.Interfaces;

    internal class PartMappingLoader : IPartMappingLoader
    {
        public string Load(IPartMappingContext context)
        {
            if (context.NeedsReorg)
            {
                return context.PartMappingOpts;
            }

            return Load(context.GetDataContainer());
        }

        internal static string Load(Stream blob)
        {
            var result = String.Empty;
            // An empty stream yields String.Empty without creating a reader; otherwise reading
            // starts at the stream's current position.
            if (blob.Length > 0)
            {
                result = new StreamReader(blob).ReadToEnd();
            }

            return result;
        }
    }
}
