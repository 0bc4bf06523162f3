/*
 * Enumerates six serialization visibility modes, from Hidden to Content.
 */
namespace DevExpress.Utils.Serializing {
	public enum XtraSerializationVisibility { Hidden, Visible, Collection, SimpleCollection, NameCollection, Content } 
}
