/*
 * Wraps an ITagFingerprintData and keeps copies of its values so later reads need not go back to
 * the wrapped element. Name, the three HMI flags and validity are copied once in the constructor.
 * Address, data type and path identifier are fetched together the first time any one of them is
 * read, and reused after that. All booleans share one flag byte. The comment is never copied and
 * is always read from the wrapped element.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Fingerprints;
namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.DataSources {
	internal class CachedTagFingerprintData : ITagFingerprintData, IDataValid {
		private const byte c_HmiReadOnly = 1;
		private const byte c_HmiAccessible = 2;
		private const byte c_HmiVisible = 4;
		private const byte c_IsValid = 8;
		/// <summary>
		/// Marks that the three extended values have been copied. It is never cleared, so later
		/// changes in the wrapped element are not picked up.
		/// </summary>
		private const byte c_IsExtendedInitialized = 128;
		private readonly ITagFingerprintData m_HostedElement;
		private string m_Name;
		private byte[] m_Address;
		private byte[] m_RidLidPathIdentifier;
		private DataTypeDescription m_DataType;
		private byte m_Flags;
		bool ITagFingerprintData.HmiAccessible => (m_Flags & 2) != 0;
		bool ITagFingerprintData.HmiReadOnly => (m_Flags & 1) != 0;
		bool ITagFingerprintData.HmiVisible => (m_Flags & 4) != 0;
		bool IDataValid.IsValid => (m_Flags & 8) != 0;
		string ITagFingerprintData.Name => m_Name;
		byte[] ITagFingerprintData.Address {
			get {
				InitializeExtendedData();
				return m_Address;
			}
		}
		DataTypeDescription ITagFingerprintData.DataType {
			get {
				InitializeExtendedData();
				return m_DataType;
			}
		}
		byte[] ITagFingerprintData.RidLidPathIdentifier {
			get {
				InitializeExtendedData();
				return m_RidLidPathIdentifier;
			}
		}
		ICoreTextDataAccess ITagFingerprintData.Comment => m_HostedElement.Comment;
		public CachedTagFingerprintData(ITagFingerprintData hostedElement) {
			if (hostedElement == null) {
				throw new ArgumentNullException("hostedElement", "The parameter must not be NULL!");
			}
			m_HostedElement = hostedElement;
			InitializeCommonData();
		}
		private void InitializeCommonData() {
			m_Name = m_HostedElement.Name;
			// Each bit is added at most once from zero, so adding works like OR. For example, a
			// visible and valid tag gets 4 + 8 = 12.
			m_Flags = 0;
			if (m_HostedElement.HmiVisible) {
				m_Flags = (byte)(m_Flags + 4);
			}
			if (m_HostedElement.HmiAccessible) {
				m_Flags += 2;
			}
			if (m_HostedElement.HmiReadOnly) {
				m_Flags++;
			}
			if (m_HostedElement.IsValid) {
				m_Flags = (byte)(m_Flags + 8);
			}
		}
		private void InitializeExtendedData() {
			// The 128 bit makes the three reads from the wrapped element happen only on the first
			// call. The bit is set before the reads.
			if ((m_Flags & 0x80) == 0) {
				m_Flags = (byte)(m_Flags + 128);
				m_Address = m_HostedElement.Address;
				m_DataType = m_HostedElement.DataType;
				m_RidLidPathIdentifier = m_HostedElement.RidLidPathIdentifier;
			}
		}
	}
}
