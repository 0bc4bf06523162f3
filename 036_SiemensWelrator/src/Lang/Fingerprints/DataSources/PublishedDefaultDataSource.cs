using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Fingerprints.DataSources
{
    /// <summary>
    /// DataSource class (<see cref="SpecializedDataSource"/>) for objects, which are taken over into the online system.
    /// </summary>
    /// <remarks>
    /// PublishedDataSource need a special behaviour for data calculation.
    /// 1. They don't have identification fragments.
    /// 2. Because the only one Fragment has to be written depending on the OnlineID.
    ///  This method should be replaced if there is a 'real' unique identificator beside the RefNumber.
    /// 3. It is proofed that the IsValid property value of the object is false.
    /// </remarks>
    public abstract class PublishedDefaultDataSource : SpecializedDataSource
    {
        /// <summary>
        /// Separator for data strings
        /// </summary>
        /// <remarks>
        /// ASCII Code 7, 13, 10
        /// </remarks>
        internal static readonly string DataSeparator = Encoding.UTF8.GetString(new byte[] { 7, 13, 10 });

        /// <summary>
        /// Generates the publish information for this fingerprint container.
        /// </summary>
        /// <param name="getOrCreateFragmentStream">The callback that must return the fragment stream.</param>
        /// <param name="defaultStream">The default stream to use.</param>
        /// <param name="fragmentStreamsWithContent">Gets the already written streams, e.g. for the cloning case when copying streams is required.</param>
        protected override void WriteData(
            Func<int, Stream> getOrCreateFragmentStream,
            Stream defaultStream,
            Func<IEnumerable<KeyValuePair<int, Stream>>> fragmentStreamsWithContent)
        {
            if (getOrCreateFragmentStream == null)
            {
                throw new ArgumentNullException("getOrCreateFragmentStream");
            }
            // The fragment key is the hash of OnlineID, so each published object gets exactly one
            // fragment. Two IDs with the same hash would share that fragment.
            Stream stream = getOrCreateFragmentStream(OnlineID.GetHashCode());
            WriteInvariantDataToStream(stream);
        }

        /// <summary>
        /// Write data to stream.
        /// </summary>
        /// <param name="fragmentIdStreams">A map of fragment IDs to their streams.</param>
        protected override void WriteData(IEnumerable<KeyValuePair<int, Stream>> fragmentIdStreams)
        {
            // SingleOrDefault throws if more than one stream has this key. Callers must pass each
            // fragment ID at most once.
            var data = fragmentIdStreams.SingleOrDefault(x => x.Key == OnlineID.GetHashCode());

            // No matching stream produces the default pair (key 0, null stream), and then nothing
            // is written.
            if (data.Equals(default(KeyValuePair<int, Stream>)))
            {
                return;
            }

            WriteInvariantDataToStream(data.Value);
        }

        /// <summary>
        /// Writes on the stream data culture-independent.
        /// </summary>
        /// <param name="cultureInfo">The culture info for the stream (not needed because this class uses invariant data).</param>
        /// <param name="destStream">The stream for the data.</param>
        /// <returns>True if writing to the stream succeeds.</returns>
        protected override bool WriteDataToStream(CultureInfo cultureInfo, Stream destStream)
        {
            // The culture is ignored, so every culture produces identical bytes.
            return WriteInvariantDataToStream(destStream);
        }

        #pragma warning disable SA1124
        #region Parameters
        /// <summary>
        /// It is proofed that the IsValid property value of the object is false.
        /// </summary>
        /// <remarks>
        /// 'IsValid' valid means if the properties (on which are the fingerprints build) are not all null.
        /// </remarks>
        public abstract bool IsValid { get; }
        #endregion Parameters

        #region Fields
        /// <summary>
        /// OnlineID of the mentioned object. Generates for each object on an unique fragment.
        /// </summary>
        /// <remarks>
        /// Methods for future use: Every OnlineID has a property, which calculate a hash code of each ID.
        /// OnlineRid.getHashCode() => Possibility to explain a kind of unique number even if the RefNumber is the same for two objects alternating.
        /// xxID.RefNumber          => at the time it is the unique number of the fragment.
        /// </remarks>
        protected abstract OnlineID OnlineID { get; }
        #endregion Fields

        #region Unused
        /// <summary>
        /// No identification buffer is needed
        /// </summary>
        protected override byte[] IdentificationBuffer
        {
            // A null buffer means no identification fragment is written for published objects.
            get { return null; }
        }

        #endregion Unused
        #pragma warning restore SA1124
    }
}
