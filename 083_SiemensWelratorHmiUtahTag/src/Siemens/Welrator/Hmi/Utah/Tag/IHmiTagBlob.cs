using System;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>The store of a tag's extra data, which its data calls back when it changes.</summary>
	public interface IHmiTagBlob
	{
		/// <summary>Marks the data as changed (of the given key; of all, where it is null).</summary>
		void Touch(string key);
	}
}
