/*
 * Describes a disposable handle that ties a set of attribute names to one IFObject and exposes an
 * AttributeChanged event for them.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Interface.Common.FailsafeNotification
{
	public interface IAttributeChangedNotification : IDisposable
	{
		IEnumerable<string> AttributeNames { get; }
		IFObject FObject { get; }
		event EventHandler AttributeChanged;
	}
}
