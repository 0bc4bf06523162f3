/*
 * Turns the text of a property, as read from an XML description, into an object of that property's
 * type so that callers can assign it through the property's descriptor. GetInstanceFromProperty
 * chooses a conversion by the property type's full name. Many types go through the descriptor's
 * TypeConverter, while Guid, Cursor, Size, Point, Rectangle and CustomVisibleStates are parsed by
 * the code here. A null result means no value was produced, and callers leave the property
 * unchanged in that case. Any exception thrown during a conversion is logged through ErrorService
 * and turned into null. The class keeps no state between calls.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using DevExpress.XtraBars;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Framework.Resources
{
    #region Class PropertyConverter (DPI reviewed 21.09.2006)

    ///<summary>
    /// Class used to convert properties stored in xml file to real objects.
    ///</summary>
    public class PropertyConverter
    {
        #region Methods
        /// <summary>
        /// <see cref="PropertyConverter"/>
        /// </summary>
        public PropertyConverter()
        {
            Initialize();
        }

        ///<summary>Initialises the PropertyConverter</summary>
        public void Initialize()
        {
        }

        ///<summary>
        ///Returns the object in our system corresponding to the data from the xml file
        ///</summary>
        /// <param name="p">
        /// The PropertyDescriptor for the object&apos;s property
        ///</param>
        ///<param name="descr">Is the xml file data of the property.</param>
        public object GetInstanceFromProperty(PropertyDescriptor p, string descr)
        {
            object result = null;
            // A missing descriptor or an empty or null description gives null at once, so no
            // helper ever receives empty text from this method.
            if (p == null || descr == null || string.Empty == descr)
            {
                return null;
            }

            try
            {
                // The descriptor's converter is passed to every helper, but the cursor helper is
                // the only one that uses it.
                TypeConverter tc = p.Converter;
                // Dispatch compares the exact namespace-qualified type name as a string, so a
                // derived or differently named type is not matched here and falls to the default
                // branch.
                switch (p.PropertyType.FullName)
                {
                    case "System.String" :
                    case "System.Object" :
                    case "System.Boolean" :
                    case "System.Int32" :
                    case "System.Windows.Forms.ToolBarButtonStyle":
                    case "System.Windows.Forms.RightToLeft":
                    case "System.Windows.Forms.BorderStyle":
                    case "System.Windows.Forms.MenuMerge":
                    case "System.Windows.Forms.DockStyle":
                    case "System.Windows.Forms.ToolBarTextAlign":
                    case "System.Windows.Forms.AccessibleRole":
                    case "System.Windows.Forms.AnchorStyles":
                    case "System.Windows.Forms.ToolBarAppearance":
                        // These types are converted only when the descriptor's converter accepts
                        // strings; otherwise the result stays null. The default branch follows the
                        // same rule.
                        if (tc != null && tc.CanConvertFrom(typeof (string)))
                            result = tc.ConvertFromString(descr);
                        break;
                    case "System.Windows.Forms.Shortcut" :
                        result = descr;
                        break;
                    case "System.Guid" :
                        // The Guid constructor throws FormatException for text that is not a GUID;
                        // the catch below logs it and returns null.
                        result = new Guid(descr);
                        break;
                    case "System.Windows.Forms.Cursor" :
                        result = CreateCursorFromString(tc, descr);
                        break;
                    case "System.Drawing.Size" :
                        result = CreateSizeFromString(tc, descr);
                        break;
                    case "System.Drawing.Font" :
                        result = CreateFontFromString(tc, descr);
                        break;
                    case "System.Drawing.Point" :
                        result = CreatePointFromString(tc, descr);
                        break;
                    case "System.Drawing.Rectangle" :
                        result = CreateRectangleFromString(tc, descr);
                        break;
                    case "Siemens.Welrator.Hmi.Utah.Framework.Resources.CustomVisibleStates" :
                        result = CreateCustomVisibleState(tc, descr);
                        break;
                    case "System.Drawing.Color" :
                        result = CreateColor(tc, descr);
                        break;
                    case "DevExpress.XtraBars.BarItemLinks" :
                        result = CreateBarItemLinks(tc, descr); ;
                        break;
                    //Ignore because an empty toolbar will be created if not
                    case "System.Windows.Forms.ToolBar.ToolBarButtonCollection":
                        break;
                    default :
                        if (tc != null && tc.CanConvertFrom(typeof (string)))
                            result = tc.ConvertFromString(descr);
                        break;
                }
            }
            catch (Exception e)
            {
                // Exceptions from any branch or helper end up here. The exception is logged with
                // this converter as the source and null is returned, so one bad value does not
                // stop the caller's loop over XML elements.
                ErrorService.AddMessageToLogFile(this, e);
                result = null;
            }
            return result;
        }

        private object CreateColor(TypeConverter tc, string descr)
        {
            return null;
        }

        private object CreateBarItemLinks(TypeConverter tc, string descr)
        {
            return null;
        }

        private object CreateCustomVisibleState(TypeConverter tc, string descr)
        {
            // Matching is exact and case-sensitive against the enum member names, so "hidden"
            // yields Undefined. The result is never null, so the caller always assigns it.
            if (descr.Equals(CustomVisibleStates.Hidden.ToString()))
                return CustomVisibleStates.Hidden;
            if (descr.Equals(CustomVisibleStates.Shown.ToString()))
                return CustomVisibleStates.Shown;
            return CustomVisibleStates.Undefined;
        }

        private object CreateRectangleFromString(TypeConverter tc, string descr)
        {
            object result = null;
            if (!descr.Equals(string.Empty))
            {
                // The labels and braces are stripped so that only comma-separated numbers remain.
                // For example, "{X=1,Y=2,Width=30,Height=40}" becomes "1,2,30,40" and gives
                // Rectangle(1, 2, 30, 40).
                descr = descr.Replace("{X=", "");
                descr = descr.Replace("Y=", "");
                descr = descr.Replace("Width=", "");
                descr = descr.Replace("Height=", "");
                descr = descr.Replace("}", "");

                string[] arrXYZ = descr.Split(','); //Expecting 4 
                // Any part count other than four leaves the result null. Convert.ToInt32 accepts
                // surrounding white space, so "{X=1, Y=2, Width=30, Height=40}" parses as well. A
                // part that is not a number throws, and GetInstanceFromProperty catches it.
                if (arrXYZ.Length == 4)
                {
                    result = new Rectangle(Convert.ToInt32(arrXYZ[0]), Convert.ToInt32(arrXYZ[1]),
                                           Convert.ToInt32(arrXYZ[2]), Convert.ToInt32(arrXYZ[3]));
                }
            }
            return result;
        }

        private object CreateFontFromString(TypeConverter tc, string descr)
        {
            return null;
        }

        private object CreatePointFromString(TypeConverter tc, string descr)
        {
            object result = null;
            string x = string.Empty;
            string y = string.Empty;
            // The text is read as "<label>=<x>,<label>=<y>" (for example "{X=10,Y=20}"), or with
            // '@' instead of ',' as the separator. The second value runs to the end of the string,
            // less any closing brace.
            int startIndex = descr.IndexOf('=');
            int stopIndex = descr.IndexOf('@', startIndex);
            if (stopIndex < 0)
                stopIndex = descr.IndexOf(',');
            if (startIndex > -1 && stopIndex > -1)
            {
                // Trace for "{X=10,Y=20}": '=' is at 2 and ',' is at 5, so x is Substring(3, 2) =
                // "10". The next '=' is at 7, so y is "20}", trimmed to "20", which gives
                // Point(10, 20).
                startIndex += 1;
                x = descr.Substring(startIndex, stopIndex - startIndex);
                startIndex = descr.IndexOf('=', startIndex);
                startIndex += 1;
                y = descr.Substring(startIndex, descr.Length - startIndex).TrimEnd('}');
                if (!string.Empty.Equals(y) && !string.Empty.Equals(x))
                {
                    try
                    {
                        int numY = Convert.ToInt32(y);
                        int numX = Convert.ToInt32(x);
                        // A negative coordinate gives null instead of a point.
                        if (numY > -1 && numX > -1)
                            result = new Point(numX, numY);
                    }
                    catch (Exception e)
                    {
                        // Parse failures are logged here and yield null, so they do not reach the
                        // outer catch in GetInstanceFromProperty.
                        ErrorService.AddMessageToLogFile(this, e);
                        result = null;
                    }
                }
            }
            return result;
        }

        private object CreateSizeFromString(TypeConverter tc, string descr)
        {
            object result = null;
            string h = string.Empty;
            string w = string.Empty;
            // Parsed the same way as a point, with the first number as the width and the second as
            // the height. For "{Width=100, Height=50}", w is "100" and h is "50", which gives
            // Size(100, 50).
            int startIndex = descr.IndexOf('=');
            int stopIndex = descr.IndexOf('@', startIndex);
            if (stopIndex < 0)
                stopIndex = descr.IndexOf(',');
            if (startIndex > -1 && stopIndex > -1)
            {
                startIndex += 1;
                w = descr.Substring(startIndex, stopIndex - startIndex);
                startIndex = descr.IndexOf('=', startIndex);
                startIndex += 1;
                h = descr.Substring(startIndex, descr.Length - startIndex).TrimEnd('}');
                if (!string.Empty.Equals(h) && !string.Empty.Equals(w))
                {
                    try
                    {
                        int numH = Convert.ToInt32(h);
                        int numW = Convert.ToInt32(w);
                        // A negative width or height gives null instead of a size.
                        if (numH > -1 && numW > -1)
                            result = new Size(numW, numH);
                    }
                    catch (Exception e)
                    {
                        ErrorService.AddMessageToLogFile(this, e);
                        result = null;
                    }
                }
            }
            return result;
        }

        private object CreateCursorFromString(TypeConverter tc, string descr)
        {
            string desc = string.Empty;
            object result = null;
            // Only text of the form "[Cursor: Name]" is accepted. For example, "[Cursor: Hand]" is
            // reduced to "Hand", and the descriptor's converter turns that name into a cursor.
            if (descr == string.Empty || !descr.StartsWith("[Cursor: ") || !descr.EndsWith("]"))
                return null;
            desc = descr.Replace("[Cursor: ", "");
            desc = desc.Replace("]", "");
            if (tc != null)
            {
                try
                {
                    if (tc.CanConvertFrom(typeof (string)) && desc != string.Empty)
                        result = tc.ConvertFromString(desc);
                }
                catch (SystemException e)
                {
                    // Only SystemException is caught here. A failed conversion is logged and the
                    // method returns null.
                    ErrorService.AddMessageToLogFile(this, e);
                }
            }
            return result;
        }
        #endregion
    }
    #endregion
}
