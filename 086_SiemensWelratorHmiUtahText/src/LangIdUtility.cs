/*
 * Packs and splits language ids: the low ten bits hold the primary id and the bits above them hold
 * the sub id.
 */
namespace Siemens.Welrator.Hmi.Utah.Text
{
	public class LangIdUtility
	{
		public static int MAKELANGID(int primaryLangId, int subLangId)
		{
			// For example, primary 9 and sub 1 give 1024 | 9 = 1033.
			return subLangId << 10 | primaryLangId;
		}

		public static int PRIMARYLANGID(int languageId)
		{
			return languageId & 0x3FF;
		}

		public static int SUBLANGID(int languageId)
		{
			return languageId >> 10;
		}
	}
}
