/*
 * Plain holder pairing one created language name with a list of deleted entries.
 */
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	internal class DefaultObjectChecks
	{
		public string         languageCreated;
		public ArrayList languageDeleted = new ArrayList();

		public DefaultObjectChecks()
		{}
	}
}
