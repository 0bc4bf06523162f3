/*
 * Static helpers that read, write and invoke members of any object by name at run time. Properties
 * go through TypeDescriptor property descriptors, and methods go through reflection on public
 * instance methods. Values can be moved one at a time, copied out into a Hashtable, or applied
 * from a Hashtable or from a two-column name and value array, where unknown names are skipped.
 */
using System.Collections;
using System.ComponentModel;
namespace DevExpress.XtraPrinting {
	public class Accessor {		
		public static object GetProperty(object obj, string name) {
			// An unknown name gives a null descriptor, so this throws NullReferenceException
			// instead of returning null.
			return TypeDescriptor.GetProperties(obj)[name].GetValue(obj);
		}
		public static void SetProperty(object obj, string name, object value) {
			TypeDescriptor.GetProperties(obj)[name].SetValue(obj, value);	
		}
		public static void GetProperties(object obj, System.Collections.Hashtable ht) {
			foreach(PropertyDescriptor pd in TypeDescriptor.GetProperties(obj)) {
				object val = pd.GetValue(obj);
				string key = pd.Name;
				// Hashtable.Add throws on a duplicate key, so ht must not already hold any of the
				// object's property names.
				ht.Add(key, val);
			} 
		}
		public static void SetProperties(object obj, Hashtable ht) {
			PropertyDescriptorCollection coll = TypeDescriptor.GetProperties(obj);
			foreach(string key in ht.Keys) {
				PropertyDescriptor pd = coll[key];
				if(pd != null) {
					pd.SetValue(obj, ht[key]);
				}
			} 
		}
		public static void SetProperties(object obj, object[,] array) {
			PropertyDescriptorCollection coll = TypeDescriptor.GetProperties(obj);
			int count = array.GetLength(0);
			for(int i=0; i < count; i++) {
				// Column 0 of each row is the property name and column 1 is the value. A
				// non-string name throws InvalidCastException.
				string key = (string)array[i,0];
				object val = array[i,1];
				PropertyDescriptor pd = coll[key];
				if(pd != null) {
					pd.SetValue(obj, val);
				}				
			}
		}
		public static object InvokeMethod(object obj, string name, object[] args) {
			return obj.GetType().InvokeMember(name, System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public, 
				null, obj, args);
		}
	}
}
