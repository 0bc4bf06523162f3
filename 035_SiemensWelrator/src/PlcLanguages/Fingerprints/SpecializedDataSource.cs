using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System.Linq;

namespace Siemens.Welrator.PlcLanguages.Fingerprints
{
	/// <summary>
	/// Provides a data sink typed by the culture infos
	/// </summary>
	[PublicUse]

	public abstract class SpecializedDataSource
	{
		/// <summary>
		/// Internal constructor, so no public child are possible
		/// </summary>
		internal SpecializedDataSource()
		{

		}

		/// <summary>
		/// Writes the culture-independent data, then appends the identification bytes only when the
		/// writer reports that it wrote. A null or empty IdentificationBuffer appends nothing.
		/// </summary>
		internal void ProvideDefaultData(System.IO.Stream dataSink)
		{
			if (WriteInvariantDataToStream(dataSink))
			{
				var identificationPreamble = this.IdentificationBuffer;

				var length = identificationPreamble != null ? identificationPreamble.Length : 0;
				if (length > 0)
					dataSink.Write(identificationPreamble, 0, length);
			}
		}

		/// <summary>
		/// Provides the data.
		/// </summary>
		/// <param name="getOrCreateFragmentStream">The function to get or create a data sink for the stream (if no called the method returns <c>NULL</c>).</param>
		/// <param name="defaultStream">The default stream (written same time when using the streams of the subfragment)</param>
		/// <param name="fragmentStreamsWithContent">Function which provides a enumeration of all streams containing conten.</param>
		/// <exception cref="System.ArgumentNullException">getOrCreateFragmentStream</exception>
		internal void ProvideData(
			Func<int, System.IO.Stream> getOrCreateFragmentStream,
			System.IO.Stream defaultStream,
			Func<IEnumerable<KeyValuePair<int, System.IO.Stream>>> fragmentStreamsWithContent)
		{
			// Only the factory is checked; defaultStream and fragmentStreamsWithContent are handed
			// to WriteData as given.
			if (getOrCreateFragmentStream == null)
				throw new ArgumentNullException(@"getOrCreateFragmentStream");

			WriteData(getOrCreateFragmentStream, defaultStream, fragmentStreamsWithContent);
		}

		/// <summary>
		/// Provides the data.
		/// </summary>
		/// <param name="dataSinkInfo">A enumeration of streams with the culture as key, which are used as destination.</param>
		internal void ProvideData(IEnumerable<KeyValuePair<CultureInfo, System.IO.Stream>> dataSinkInfo)
		{
			// A length of -1 means IdentificationBuffer has not been read yet. It is read at most
			// once per call, and only after the first culture that writes. Example: with three
			// cultures of which two write, the buffer is read once and appended twice.
			byte[] buffer = null;
			int length = -1;
			foreach (var keyValue in dataSinkInfo)
			{
				// Cultures for which WriteDataToStream returns false get no identification bytes.
				if (this.WriteDataToStream(keyValue.Key, keyValue.Value))
				{
					if (length < 0)
					{
						buffer = this.IdentificationBuffer;
						length = buffer != null ? buffer.Length : 0;
					}

					if (length > 0)
					{
						keyValue.Value.Write(buffer, 0, length);
					}
				}
			}
		}

		#region Covariant abstract methods
		/// <summary>
		/// Gets the identification bytes.
		/// </summary>
		/// <value>The identification bytes.</value>
		protected abstract byte[] IdentificationBuffer { get; }

		/// <summary>
		/// Writes the non-dependent data from the stream.
		/// </summary>
		/// <param name="destStream">The dest stream.</param>
		/// <returns><c>true</c> if the provider has to write its data; otherwise <c>false</c>.</returns>
		protected abstract bool WriteInvariantDataToStream(System.IO.Stream destStream);

		/// <summary>
		/// Writes the data of the specified culture to the stream.
		/// </summary>
		/// <param name="cultureInfo">The culture info.</param>
		/// <param name="destStream">The dest stream.</param>
		/// <returns><c>true</c> if the provider has to write its data; otherwise <c>false</c>.</returns>
		protected abstract bool WriteDataToStream(CultureInfo cultureInfo, System.IO.Stream destStream);

		/// <summary>
		/// Writes the data.
		/// </summary>
		/// <param name="getOrCreateFragmentStream">The function to get or create a data sink for the stream (if no called the method returns <c>NULL</c>).</param>
		/// <param name="defaultStream">The default stream.</param>
		/// <param name="fragmentStreamsWithContent">Function witch provides a enumeration of all streams containing conten.</param>
		protected abstract void WriteData(
			Func<int, System.IO.Stream> getOrCreateFragmentStream,
			System.IO.Stream defaultStream,
			Func<IEnumerable<KeyValuePair<int, System.IO.Stream>>> fragmentStreamsWithContent);

		/// <summary>
		/// Writes the data.
		/// </summary>
		/// <param name="fragmentIdStreams">Provides a enumeration of streams.</param>
		protected abstract void WriteData(IEnumerable<KeyValuePair<int, System.IO.Stream>> fragmentIdStreams);
		#endregion

		#region Helper

		/// <summary>
		/// Creates the type of the binary data provider with the identification data for an equatable value.
		/// </summary>
		/// <param name="identificationData">The identification data.</param>
		/// <returns> provider of the typed instance.</returns>
		protected static IContentIdentificationProvider CreateIdentificationProvider(byte[] identificationData)
		{
			// The provider holds the array it was given, and
			// IContentIdentificationProvider.Identification() returns that same array.
			return new IdentificationProviderImpl() { Identification = identificationData };
		}

		// Lightweight implementation of a IContentIdentificationProvider.
		private sealed class IdentificationProviderImpl
			:
				IContentIdentificationProvider
		{
			public byte[] Identification { get; internal set; }

			/// <summary>
			/// Implemented explicitly because the interface member is a method with the same name
			/// as the Identification property.
			/// </summary>
			byte[] IContentIdentificationProvider.Identification()
			{
				return this.Identification;
			}
		}
		#endregion
	}
}
