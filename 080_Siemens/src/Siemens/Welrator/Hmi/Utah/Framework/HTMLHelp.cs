using System;
using System.Runtime.InteropServices;

namespace Siemens.Welrator.Hmi.Utah.Framework
{
	/// <summary>
	/// The HTML help viewer of Windows (hhctrl.ocx): topics, table of contents, index and search of a
	/// compiled help file.
	/// </summary>
	public static class HTMLHelp
	{
		private const uint HH_DISPLAY_TOPIC = 0x0000;
		private const uint HH_DISPLAY_TOC = 0x0001;
		private const uint HH_DISPLAY_INDEX = 0x0002;
		private const uint HH_DISPLAY_SEARCH = 0x0003;
		private const uint HH_CLOSE_ALL = 0x0012;

		/// <summary>The query of a full-text search.</summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		public struct HH_FTS_QUERY
		{
			public int cbStruct;
			public int fUniCodeStrings;
			public string pszSearchQuery;
			public int iProximity;
			public int fStemmedSearch;
			public int fTitleOnly;
			public int fExecute;
			public string pszWindow;
		}

		[DllImport("hhctrl.ocx", CharSet = CharSet.Unicode, EntryPoint = "HtmlHelpW")]
		private static extern IntPtr HtmlHelp(IntPtr caller, string file, uint command, IntPtr data);

		[DllImport("hhctrl.ocx", CharSet = CharSet.Unicode, EntryPoint = "HtmlHelpW")]
		private static extern IntPtr HtmlHelp(IntPtr caller, string file, uint command, string data);

		[DllImport("hhctrl.ocx", CharSet = CharSet.Unicode, EntryPoint = "HtmlHelpW")]
		private static extern IntPtr HtmlHelp(IntPtr caller, string file, uint command, ref HH_FTS_QUERY data);

		/// <summary>Shows the topic (a help file, optionally with "::/page").</summary>
		public static int DisplayTopic(int caller, string topic)
		{
			return HtmlHelp(new IntPtr(caller), topic, HH_DISPLAY_TOPIC, IntPtr.Zero).ToInt32();
		}

		public static int DisplayTOC(int caller, string file)
		{
			return HtmlHelp(new IntPtr(caller), file, HH_DISPLAY_TOC, IntPtr.Zero).ToInt32();
		}

		/// <summary>Shows the index at the keyword.</summary>
		public static int DisplayIndex(int caller, string file, string keyword)
		{
			return HtmlHelp(new IntPtr(caller), file, HH_DISPLAY_INDEX, keyword).ToInt32();
		}

		public static int DisplaySearch(int caller, string file, ref HH_FTS_QUERY query)
		{
			query.cbStruct = Marshal.SizeOf(typeof(HH_FTS_QUERY));
			query.fUniCodeStrings = 1;
			return HtmlHelp(new IntPtr(caller), file, HH_DISPLAY_SEARCH, ref query).ToInt32();
		}

		/// <summary>Closes all help windows the program opened.</summary>
		public static int CloseAll(int caller)
		{
			return HtmlHelp(new IntPtr(caller), null, HH_CLOSE_ALL, IntPtr.Zero).ToInt32();
		}
	}
}
