/*
 * Dictionary-like frame cache keyed by object id, with an indexer, TryGetValue and ContainsKey
 * lookups, and ManifestFrame taking a key and frame.
 */
using Siemens.Automation.FrameApplication;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.UI
{
	internal interface IFrameCache
	{
		IFrame this[ObjectId keyObject] { get; }

		void ManifestFrame(ObjectId keyObject, IFrame frame);
		bool TryGetValue(ObjectId keyObject, out IFrame frame);

		bool ContainsKey(ObjectId keyObject);
	}
}
