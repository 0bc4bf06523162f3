/*
 * Wraps an IUserConstantFingerprintData. Name and validity are copied in the constructor, DataType
 * and Value are fetched on first read and kept, and the comment is always read from the wrapped
 * element.
 */
using System;
using Siemens.Automation.ObjectFrame;
namespace Siemens.Welrator.PlcLanguages.TagTableFingerprints.DataSources {
	internal class CachedUserConstantsFingerprintData : IUserConstantFingerprintData, IDataValid {
		private readonly IUserConstantFingerprintData m_HostedElement;
		private readonly string m_Name;
		private readonly bool m_IsValid;
		private string m_Value;
		private string m_DataType;
		bool IDataValid.IsValid => m_IsValid;
		string IUserConstantFingerprintData.Name => m_Name;
		ICoreTextDataAccess IUserConstantFingerprintData.Comment => m_HostedElement.Comment;
		string IUserConstantFingerprintData.DataType {
			get {
				// Null means "not fetched yet", so if the wrapped element returns null it is asked
				// again on every read. Value below follows the same rule.
				if (m_DataType == null) {
					m_DataType = m_HostedElement.DataType;
				}
				return m_DataType;
			}
		}
		string IUserConstantFingerprintData.Value {
			get {
				if (m_Value == null) {
					m_Value = m_HostedElement.Value;
				}
				return m_Value;
			}
		}
		public CachedUserConstantsFingerprintData(IUserConstantFingerprintData hostedElement) {
			if (hostedElement == null) {
				throw new ArgumentNullException("hostedElement", "The parameter must not be NULL!");
			}
			m_HostedElement = hostedElement;
			m_Name = m_HostedElement.Name;
			m_IsValid = m_HostedElement.IsValid;
		}
	}
}
