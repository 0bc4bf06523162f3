using System;


namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>
	/// An HMI object kept in its manager's cache under its id.
	/// </summary>
	public interface ICachedObject
	{
		Guid Id { get; }
	}
}
