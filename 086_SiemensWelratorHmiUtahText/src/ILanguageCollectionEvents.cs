/*
 * Declares two events that report an object added to, or removed from, a language collection.
 */
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	public interface ILanguageCollectionEvents
	{
		event HmiObjectEventHandler LanguageCollectionEvents_ObjectAddedEvent;
		event HmiObjectEventHandler LanguageCollectionEvents_ObjectRemovedEvent;
	}
}
