using System;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{

	/// <summary>
	/// This does not cover texts with a direct id.
	/// </summary>
	public interface ITextObjectHashcodeSpecial
	{
		/// <summary>
		/// Raised when the hashcode is changed.
		/// </summary>
		event HashcodeChangedEventHandler HashcodeChanged;
		/// <summary>
		/// Raised finally when all hashcodes are updated after changing the hashcode of the object
		/// (e.g. hashcode of a text is changed, so all metatext-using this text need also to update their
		/// hashcodes).
		/// </summary>
		event EventHandler HashcodeUpdateFinished;

		/// <summary>
		/// This can be used to delay the updates of the hashcodes being passed to a TmpDataManager.
		/// This is an optimization when an object has many hashcodes (e.g. every state of a 
		/// stateimage has a text refering this stateimage).
		/// </summary>
		bool DelayUpdateOfHashcode
		{
			// While this is true, hashcode updates are held back and are expected to be flushed
			// later through ProcessHashcodeSettings.
			get;
			// This batches many updates, for example one per state of a state image, into a single
			// pass.
			set;
		}

		/// <summary>
		/// Returns true if this object has special mechanism in updating its hashcode
		/// and the metatext using this object has to wait until the data manager finishes
		/// its work.
		/// </summary>
		bool UpdateHashcodes();

		/// <summary>
		/// Same as UpdateHashcodes, but this allows to specify the sendEventWhenFinished
		/// which decides wether the HashcodeUpdateFinished event should be sent.
		/// </summary>
		/// <param name="sendEventWhenFinished">UpdateHashcodes will use true, 
		/// Metatext on Activate will use false.</param>
		bool UpdateHashcodes(bool sendEventWhenFinished);

		/// <summary>
		/// This delegates the cached hashcodes to the textmanager and just passes this up
		/// to the textcollection.
		/// </summary>
		void ProcessHashcodeSettings();
	}



}
