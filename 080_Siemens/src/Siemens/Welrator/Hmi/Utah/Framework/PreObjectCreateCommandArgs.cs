using System;
using System.Collections;

using Siemens.Welrator.Hmi.Utah.Common.Base;


namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The command routed before an object of a type is created: its targets note in RestoreOptions
	/// what they need to handle the object after it is created; the sender hands the same instance on then.
	/// </summary>
	public class PreObjectCreateCommandArgs : CommandArgs
	{
		public const string PreObjectCreateCommandID = "PreObjectCreate";

		public PreObjectCreateCommandArgs(Type hmiType, IHmiObject parent, IDictionary restoreOptions)
			: base(PreObjectCreateCommandID, hmiType)
		{
			this.HmiType = hmiType;
			this.Parent = parent;
			this.RestoreOptions = restoreOptions ?? new Hashtable();
		}

		public Type HmiType { get; }

		public IHmiObject Parent { get; }

		public IDictionary RestoreOptions { get; }
	}
}
