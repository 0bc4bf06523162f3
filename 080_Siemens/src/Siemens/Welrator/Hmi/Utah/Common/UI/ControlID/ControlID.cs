using System;
using System.Windows.Forms;
using System.Text;
using Siemens.Welrator.Hmi.Utah.Common.Utils;
using Win32 = Siemens.Welrator.Hmi.Utah.Common.Utils.Win32;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.ControlID
{
	/// <summary>
	/// Stores and reads the identifiers and the test information used by the automatic
	/// GUI test framework as window properties. Every method is available for IntPtr
	/// and for int window handles.
	/// </summary>
    public class ControlID
    {
        #region constants
        /// <summary>
        /// At most 64 properties of two UTF-16 chars each, so text is cut to 128 chars.
        /// </summary>
        private const int MAX_TESTINFO_INTS = 64; // This is the maximum no of ints
        #endregion //constants
        #region statics

        /// <summary>
        /// Shared static buffer, so concurrent calls from several threads overwrite each other.
        /// </summary>
        private static int[] id = new int[4];    // Buffer to save and merge the ID

        private const byte fillByte = 0;
        #endregion

        #region Methods
        
        #region Public Methods

        #region AutomaticGUITesting
        #region ID methods
        private static void GuidStrToIds(string GuidStr)
        {
            // Expects 32 hex digits once dashes are removed; shorter input throws. Each group of 8
            // digits becomes one 32-bit property value.
            GuidStr = GuidStr.Replace("-", "");

            // Values of 0x80000000 and above overflow Int32 and throw in Convert.ToInt32.
            id[0] = Convert.ToInt32(GuidStr.Substring(0, 8),16/* base*/);
            id[1] = Convert.ToInt32(GuidStr.Substring(8,8),16);
            id[2] = Convert.ToInt32(GuidStr.Substring(16,8),16);
            id[3] = Convert.ToInt32(GuidStr.Substring(24,8),16);
        }

        private static string GuidStrFromIds(int id1, int id2, int id3, int id4)
        {
            // Negative ints format as 8 hex digits in two's complement, so a round trip gives back
            // the same 32 digits in the usual 8-4-4-4-12 layout.
            string s1 = Convert.ToString(id1, 16).PadLeft(8, '0');
            string s2 = Convert.ToString(id2, 16).PadLeft(8, '0');
            string s3 = Convert.ToString(id3, 16).PadLeft(8, '0');
            string s4 = Convert.ToString(id4, 16).PadLeft(8, '0');

            return s1 + "-" + s2.Substring(0, 4) + "-" + s2.Substring(4, 4) + "-" + s3.Substring(0, 4) + "-" + s3.Substring(4, 4) + s4;
        }
        // ReSharper disable InconsistentNaming
        private static bool HasProperty(int ObjHnd, String Property)
        // ReSharper restore InconsistentNaming
        {
            // Handle 0 is the desktop, which is treated as having no properties.
            if (ObjHnd==0) return false; // * In Case of HWND_DESKTOP -> not possible to retrieve property list

            if (Win32.User32.GetProp((IntPtr)ObjHnd, Property) != IntPtr.Zero)
                return true;
            else 
                return false;
        }

        // ReSharper disable InconsistentNaming
        public static bool HasID(int ObjHnd)
        // ReSharper restore InconsistentNaming
		{
			// An ID is present only when all four parts are set. A part whose value is 0 looks
			// missing, because GetProp returns zero both for absent properties and for stored
			// zeros.
			return HasProperty(ObjHnd, "AutotestID1") &&
				HasProperty(ObjHnd, "AutotestID2") &&
				HasProperty(ObjHnd, "AutotestID3") &&
				HasProperty(ObjHnd, "AutotestID4");
		}

        // ReSharper disable InconsistentNaming
        public static String GetID(IntPtr ObjHnd)
        // ReSharper restore InconsistentNaming
        {
            // Missing parts read as 0, so a window with no ID still returns an all-zero string
            // rather than null.
            if (ObjHnd == IntPtr.Zero) return null;

            id[0] = (int)Win32.User32.GetProp(ObjHnd, "AutotestID1");
            id[1] = (int)Win32.User32.GetProp(ObjHnd, "AutotestID2");
            id[2] = (int)Win32.User32.GetProp(ObjHnd, "AutotestID3");
            id[3] = (int)Win32.User32.GetProp(ObjHnd, "AutotestID4");


            return GuidStrFromIds(id[0], id[1], id[2], id[3]);
        }

        // ReSharper disable InconsistentNaming
        public static String GetID(int ObjHnd)
        // ReSharper restore InconsistentNaming
        {
            return GetID(new IntPtr(ObjHnd));
        }

        // ReSharper disable InconsistentNaming
		public static void SetID(IntPtr ObjHnd, String guid )
        // ReSharper restore InconsistentNaming
		{
            if (ObjHnd == IntPtr.Zero) return;

			GuidStrToIds(guid); //convert guid to Id1-Id4
			Win32.User32.SetProp( ObjHnd, "AutotestID1", new IntPtr(id[0]) );
			Win32.User32.SetProp( ObjHnd, "AutotestID2", new IntPtr(id[1]) );
            Win32.User32.SetProp(ObjHnd, "AutotestID3", new IntPtr(id[2]));
            Win32.User32.SetProp(ObjHnd, "AutotestID4", new IntPtr(id[3]));
		}

        // ReSharper disable InconsistentNaming
        public static void SetID(int ObjHnd, String guid)
        // ReSharper restore InconsistentNaming
        {
            SetID(new IntPtr(ObjHnd), guid);
        }

        // ReSharper disable InconsistentNaming
        public static void RemoveID(IntPtr ObjHnd)
        // ReSharper restore InconsistentNaming
        {
            if (ObjHnd != IntPtr.Zero && HasID((int)ObjHnd))
            {
                Win32.User32.RemoveProp(ObjHnd, "AutotestID1");
                Win32.User32.RemoveProp(ObjHnd, "AutotestID2");
                Win32.User32.RemoveProp(ObjHnd, "AutotestID3");
                Win32.User32.RemoveProp(ObjHnd, "AutotestID4");
            }
        }

        // ReSharper disable InconsistentNaming
        public static void RemoveID(int ObjHnd)
        // ReSharper restore InconsistentNaming
        {
            RemoveID(new IntPtr(ObjHnd));
        }
        #endregion

        #region TestInfo
        // ReSharper disable InconsistentNaming
        public static bool HasTestInfo(int ObjHnd)
        // ReSharper restore InconsistentNaming
        {
            return HasProperty(ObjHnd, "TestInfo1");
        }
        // ReSharper disable InconsistentNaming
        public static String GetTestInfo(IntPtr ObjHnd)
        // ReSharper restore InconsistentNaming
        {

            int i = 1;
            StringBuilder retVal = new StringBuilder();

            // Reads up to the 0xFFFFFFFF end marker or the first missing property. A high half of
            // zero marks an odd final char.
            while (HasProperty((int)ObjHnd, "TestInfo" + i))
            {
                uint tmp = (uint)Win32.User32.GetProp(ObjHnd, "TestInfo" + i);
                if (tmp == 0xFFFFFFFF) break; //Special value for End of String
                
                char c1 = (char)(tmp & 0xFFFF);
                char c2 = (char)(tmp >> 16);
                i++;
                retVal.Append(c1);
                if (c2 != 0)
                {
                    retVal.Append(c2);
                }
            }

            return retVal.ToString();
        }

        // ReSharper disable InconsistentNaming
        public static String GetTestInfo(int ObjHnd)
        // ReSharper restore InconsistentNaming
        {
            return GetTestInfo(new IntPtr(ObjHnd));
        }

        // ReSharper disable InconsistentNaming
		public static void SetTestInfo( IntPtr ObjHnd, string info )
        // ReSharper restore InconsistentNaming
		{
			// The length is clamped before the handle is checked; a null info throws even for
			// handle 0.
			int len = Math.Min(MAX_TESTINFO_INTS * 2, info.Length);
            if (IntPtr.Zero == ObjHnd) return; // Can't set Testinfo for Desktop
			uint count = 1;
			if (len > 0)
			{
				char[] cinfo = info.ToCharArray(0, len);
				for (int i = 0; i < len; i+=2)
				{
					uint i1 = cinfo[i];
					// With an odd length, the last pair's high half is 0. For "abc" this stores
					// 'a'|'b'<<16, then 'c', then the -1 end marker.
					uint i2 = (uint)(i + 1 >= len ? 0 : cinfo[i + 1]);

				    uint r = i1 | i2 << 16;
                    Win32.User32.SetProp(ObjHnd, "TestInfo" + (count++), new IntPtr((int)r));
				}
			}
			//Store the StringEnd Marker (0xFFFFFFFF)
            Win32.User32.SetProp(ObjHnd, "TestInfo" + count, new IntPtr((int)-1));
		}

        // ReSharper disable InconsistentNaming
        public static void SetTestInfo(int ObjHnd, string info)
        // ReSharper restore InconsistentNaming
        {
            SetTestInfo(new IntPtr(ObjHnd), info);
        }

        // ReSharper disable InconsistentNaming
        public static void RemoveTestInfo(IntPtr ObjHnd)
        // ReSharper restore InconsistentNaming
        {

		    // Removes properties up to and including the marker, stopping at the first gap. Parts
		    // left over from a longer earlier value, beyond that gap, stay in place.
		    for(int i = 1; HasProperty((int)ObjHnd, "TestInfo" + i); i++)
		    {
                Win32.User32.RemoveProp(ObjHnd, "TestInfo" + i);
		    }
        }

        // ReSharper disable InconsistentNaming
        public static void RemoveTestInfo(int ObjHnd)
        // ReSharper restore InconsistentNaming
        {
            RemoveTestInfo(new IntPtr(ObjHnd));
        }
        #endregion
        #endregion AutomaticGUITesting
        #endregion
        #endregion
    }
}
