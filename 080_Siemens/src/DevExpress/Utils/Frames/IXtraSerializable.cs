/*
 * Declares an interface of four parameterless callbacks marking the start and end of serializing
 * and of deserializing.
 */
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.Utils.Serializing;
namespace DevExpress.Utils.Frames {
}

#region Interface
namespace DevExpress.Utils.Serializing {
	public interface IXtraSerializable {    
		void OnStartSerializing();
		void OnEndSerializing();        
		void OnStartDeserializing();
		void OnEndDeserializing();
	}
}
#endregion
