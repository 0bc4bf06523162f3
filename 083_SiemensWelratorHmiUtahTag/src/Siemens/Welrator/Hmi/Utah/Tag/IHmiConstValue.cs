using System;

using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
	/// <summary>A constant value (e.g. a tag's limit): its value as stored and in full length.</summary>
	public interface IHmiConstValue : IHmiObject
	{
		/// <summary>The value as stored (at most 64 characters).</summary>
		string InternalValue { get; set; }

		string LongValue { get; set; }
	}
}
