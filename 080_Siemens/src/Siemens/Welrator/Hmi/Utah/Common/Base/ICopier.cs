namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// Copies HMI objects: what kind of copy it is, which objects are its roots, where a source
	/// handle ends up, and extra information the objects pass each other while copying.
	/// </summary>
	public interface ICopier
	{
		CopyTypes CopyType { get; }
		CopyModes CopyMode { get; }
		CopyModes CurrentCopyMode { get; set; }
		bool IsDeviceCopy { get; }
		bool IsDifferentApplicationInstance { get; }
		bool IsRootObject(HmiObjectHandle handle);
		HmiObjectHandle GetTargetHandle(HmiObjectHandle sourceHandle);
		IHmiObject CopyReference(IHmiObject source, CopyModes copyMode, bool forceCopy);
		object ExtendedCopyInfo(string key);
		void ExtendedCopyInfo(string key, object value);
	}
}
