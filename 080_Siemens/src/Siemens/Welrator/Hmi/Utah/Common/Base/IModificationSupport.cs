namespace Siemens.Welrator.Hmi.Utah.Common.Base
{
	/// <summary>An object that follows the changes of the objects it refers to.</summary>
	public interface IModificationSupport
	{
		/// <summary>The referred object's property changed (null: the object as a whole).</summary>
		void ReferredObjectChanged(IHmiObject referredObject, string propertyName);

		/// <summary>The object got a child that it refers to.</summary>
		void ReferredObjectAdded(IHmiObject referringObject, IHmiObject addedObject);

		/// <summary>The object lost a child that it referred to.</summary>
		void ReferredObjectRemoved(IHmiObject referringObject, IHmiObject removedObject);
	}
}
