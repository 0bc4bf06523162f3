using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Framework;

namespace Siemens.Welrator.Hmi.Utah.Project
{
	/// <summary>The arguments of a command that opens an object for editing ("Project.ObjectEdit"): the object.</summary>
	public class ObjectEditCommandArgs : CommandArgs
	{
		public ObjectEditCommandArgs(string commandID, IHmiObject objectToEdit, object arguments)
			: base(commandID, arguments)
		{
			this.ObjectToEdit = objectToEdit;
		}

		public IHmiObject ObjectToEdit { get; }
	}
}
