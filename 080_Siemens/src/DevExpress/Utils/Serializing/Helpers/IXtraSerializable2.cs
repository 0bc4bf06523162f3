/*
 * Declares an interface pairing Serialize, which returns an XtraPropertyInfo array, with
 * Deserialize, which takes an IList.
 */
using System.Security;
using System.ComponentModel.Design.Serialization;
using System.Collections;
using System.Security.Cryptography;

namespace DevExpress.Utils.Serializing.Helpers {
	public interface IXtraSerializable2 {
		XtraPropertyInfo[] Serialize();
		void Deserialize(IList props); 
	}
}
