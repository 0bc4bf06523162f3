/*
 * Writes all user constants into a fingerprint data sink as one framed byte stream. A begin marker
 * comes first. Then, for each constant in invariant-culture name order, come its name, data type
 * and value, each followed by its own end marker. An end marker closes the stream. All markers are
 * fixed GUID byte values, so field boundaries stay clear even when a string is empty.
 */
using Siemens.Welrator.PlcLanguages.Fingerprints;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using System;
using System.Linq;
namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.DataSources {
	internal sealed class ConstantFingerprintDataSource : TagTableFingerprintDataSourceBase<IUserConstantFingerprintData> {
		public ConstantFingerprintDataSource(System.Collections.Generic.IEnumerable<IUserConstantFingerprintData> inputData) : base(inputData) {
		}
		protected override FingerprintDataProviderResult ProvideData(IFingerprintDataSink dataSink) {
			// The input sequence comes from TagTableFingerprintDataSourceBase; only the sink is
			// checked here.
			if (dataSink == null) {
				throw new ArgumentNullException("dataSink", "The parameter must not be NULL!");
			}
			// Both outer markers are written even when there are no constants, so an empty input
			// still gives a fixed result.
			dataSink.AddData(PredefinedFingerprintContent.Begin_ConstTags);
			foreach (IUserConstantFingerprintData constData in InputData.OrderBy(x => x.Name, StringComparer.InvariantCulture)) {
				AddConstTag(dataSink, constData);
			}
			dataSink.AddData(PredefinedFingerprintContent.End_ConstTags);
			return new FingerprintDataProviderResult(DataProviderReturnCode.OK);
		}
		private void AddConstTag(IFingerprintDataSink dataSink, IUserConstantFingerprintData constData) {
			dataSink.AddString(constData.Name);
			dataSink.AddData(PredefinedFingerprintContent.End_ConstName);
			// Leading and trailing double quotes are removed, so the data types "MyType" and
			// MyType, with and without the quotes, add the same text.
			dataSink.AddString(constData.DataType.Trim('"'));
			dataSink.AddData(PredefinedFingerprintContent.End_ConstType);
			dataSink.AddString(constData.Value);
			dataSink.AddData(PredefinedFingerprintContent.End_ConstValue);
		}

		/// <summary>
		/// The order of the five values decides which marker each property returns. Changing it
		/// changes every fingerprint built from this stream.
		/// </summary>
		private static class PredefinedFingerprintContent {
			private static readonly byte[][] s_FixedValues = new byte[5][]
			{
				new Guid("{96FA06EB-55F8-4B02-BFD9-0E9BDCA9BA8A}").ToByteArray(),
				new Guid("{C9702216-D588-4F96-B9D8-C8A1BB70057B}").ToByteArray(),
				new Guid("{069CC073-A5A2-4C32-9AB8-1A2DCDD3F2F3}").ToByteArray(),
				new Guid("{156CDBDC-414C-40E2-9743-4EF78EC9CA63}").ToByteArray(),
				new Guid("{D53243EA-1032-45B1-A7C7-E988F0545607}").ToByteArray()
			};
			public static byte[] Begin_ConstTags => s_FixedValues[0];
			public static byte[] End_ConstTags => s_FixedValues[1];
			public static byte[] End_ConstName => s_FixedValues[2];
			public static byte[] End_ConstType => s_FixedValues[3];
			public static byte[] End_ConstValue => s_FixedValues[4];
		}
	}
}
