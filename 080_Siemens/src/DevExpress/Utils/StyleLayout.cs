/*
 * Saves a table of view styles to an XML file and loads such a file back into an existing table.
 * Saving writes each style's colors, font and flags as text through ToString. Loading parses each
 * style into a temporary object and then copies it onto the matching table entry, adding that
 * entry first when new styles are allowed. A malformed file, a bad style element or a bad font is
 * skipped silently, apart from an optional message box when the file itself cannot be parsed.
 */
using System;
using System.Xml;
using System.Text;

using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

using Siemens.Welrator.Hmi.Utah.Text;

namespace DevExpress.Utils
{
	public class StyleLayout
	{
		public static void SaveStyles(string fileName, ViewStyleHashtable styles, string appName)
		{
			// The writer is closed only after every style has been written, so an exception in
			// WriteStyle leaves it unclosed.
			System.Xml.XmlTextWriter tw = new XmlTextWriter(fileName, System.Text.Encoding.UTF8);
			tw.Formatting = Formatting.Indented;
			tw.WriteStartElement("ViewStyles");
			tw.WriteAttributeString("version", "1.0");
			tw.WriteAttributeString("application", appName);
            foreach (System.Collections.DictionaryEntry de in styles)
            {
                ViewStyle vs = de.Value as ViewStyle;
                WriteStyle(tw, vs);
            }
			tw.WriteEndElement();
			tw.Close();
		}

		private static void WriteStyle(XmlTextWriter tw, ViewStyle vs)
		{
			tw.WriteStartElement("style");
			tw.WriteAttributeString("name", vs.StyleName);
			// Colors are stored as Color.ToString text, for example "Color [Red]" or "Color
			// [A=255, R=10, G=20, B=30]", which ColorFromString parses back.
			tw.WriteElementString("BackColor", vs.BackColor.ToString());
			if(vs is ViewStyleEx)
			{
				tw.WriteElementString("BackColor2", ((ViewStyleEx) vs).BackColor2.ToString());
				tw.WriteElementString("GradientMode", ((ViewStyleEx) vs).GradientMode.ToString());
			}
			tw.WriteElementString("ForeColor", vs.ForeColor.ToString());
			tw.WriteElementString("FontName", vs.Font.Name);
			tw.WriteElementString("FontSize", vs.Font.Size.ToString());
			tw.WriteElementString("FontStyle", vs.Font.Style.ToString());
			tw.WriteElementString("StyleOptions", vs.Options.ToString());
			tw.WriteElementString("HAlignment", vs.HAlignment.ToString());
			tw.WriteElementString("VAlignment", vs.VAlignment.ToString());
			tw.WriteElementString("DrawEndEllipsis", vs.DrawEndEllipsis.ToString());
			tw.WriteElementString("DrawFocusRect", vs.DrawFocusRect.ToString());
			tw.WriteElementString("WordWrap", vs.WordWrap.ToString());
			// An empty parent name is saved as "None", and LoadStyle maps "None" back to an empty
			// string.
			tw.WriteElementString("ParentStyleName", (vs.ParentStyleName == "") ? "None" : vs.ParentStyleName);
			tw.WriteEndElement();
		}

		public static void LoadStyles(string fileName, ViewStyleHashtable styles, bool showMessages)
		{
			LoadStyles(fileName, styles, showMessages, true);
		}

		public static void LoadStyles(string fileName, ViewStyleHashtable styles, bool showMessages, bool newStyles)
		{
			System.Xml.XmlDocument doc = new XmlDocument();
			// With no resolver, loading does not fetch external DTDs or entities that the file
			// refers to.
			doc.XmlResolver = null;
			try
			{
				doc.Load(fileName);
			}
			catch
			{
				if(showMessages) MessageBox.Show("Wrong file format...", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// When Load fails, the document stays empty and DocumentElement is null, so nothing is
			// loaded. A root element with any name other than ViewStyles is ignored the same way.
			if(doc.DocumentElement != null && doc.DocumentElement.Name == "ViewStyles") LoadStyles(doc.DocumentElement.ChildNodes, styles, newStyles);
		}

		private static void LoadStyles(XmlNodeList list, ViewStyleHashtable styles, bool newStyles)
		{
			for(int i = 0; i < list.Count; i++)
			{
				if(list.Item(i).Name == "style")
				{
					// An exception in one style skips only that style. It leaves that style's
					// table entry unchanged, because values are copied onto it only at the end of
					// LoadStyle.
					try
					{
						LoadStyle(list.Item(i), styles, newStyles);
					}
					catch { }
				}
			}
		}

		/// <summary>
		/// Only checks for the "Color" prefix and a "[" somewhere in the text. Anything else is
		/// read by LoadStyle as a hexadecimal ARGB number.
		/// </summary>
		private static bool ValidStringForColor(string s)
		{
			int ind = s.IndexOf("[");
			if(!s.StartsWith("Color", StringComparison.Ordinal) || ind == -1) return false;
			return true;
		}

		private static Color ColorFromString(string s)
		{
			if(ValidStringForColor(s))
			{
				int ind = s.IndexOf("[") + 1;
				string s2 = s.Substring(ind, s.Length - ind - 1);
				// Named colors such as "Color [Red]" give s2 = "Red". ARGB text starts with "A="
				// and is parsed field by field below.
				if(s2.Substring(0, 2) != "A=")
				{
					return Color.FromName(s2);
				}
				else
				{
					// Trace for s2 = "A=255, R=10, G=20, B=30": "R=" is at 7, so A = s2[2..5) =
					// "255". The next start is 5+4 = 9, and "G=" at 13 gives R = "10". Then 15
					// with "B=" at 19 gives G = "20", and B is the rest from 21, "30".
					int a, r, g, b;
					int ind2 = ind = 2;
					ind = s2.IndexOf("R=") - 2;
					string s3hex = s2.Substring(ind2, ind - ind2);
					a = Convert.ToInt32(s3hex);
					ind2 = ind + 4;
					ind = s2.IndexOf("G=") - 2;
					string s4hex = s2.Substring(ind2, ind - ind2);
					r = Convert.ToInt32(s4hex);
					ind2 = ind + 4;
					ind = s2.IndexOf("B=") - 2;
					string s5hex = s2.Substring(ind2, ind - ind2);
					g = Convert.ToInt32(s5hex);
					string s6hex = s2.Substring(ind + 4, s2.Length - ind - 4);
					b = Convert.ToInt32(s6hex);
					return System.Drawing.Color.FromArgb(a, r, g, b);
				}
			}
			else
				return Color.Empty;
		}

		/// <summary>
		/// Looks only at the first entry the enumeration returns. An empty table yields false, so
		/// plain ViewStyle objects are built.
		/// </summary>
		private static bool IsStyleEx(ViewStyleHashtable styles)
		{
			bool b = false;
            foreach (System.Collections.DictionaryEntry de in styles)
            {
                b = de.Value is ViewStyleEx;
                break;
            }
			return b;
		}


		private static void LoadStyle(XmlNode node, ViewStyleHashtable styles, bool newStyles)
		{
			XmlNode nd, nd2;
			string fontName = "";
			string fontSize = "";
			string fontStyle = "";
			ViewStyle vs;
			// The temporary style matches the type of the table's entries, so gradient fields are
			// read only for ViewStyleEx tables.
			if(IsStyleEx(styles)) vs = new ViewStyleEx(node.Attributes["name"].Value, ""); else vs = new ViewStyle(node.Attributes["name"].Value, "");
			for(int i = 0; i < node.ChildNodes.Count; i++)
			{
				nd = node.ChildNodes.Item(i);
				if(nd != null && nd.FirstChild != null)
				{
					nd2 = nd.FirstChild;
					switch(nd.Name)
					{
						case "BackColor":
							if(ValidStringForColor(nd2.Value)) vs.BackColor = ColorFromString(nd2.Value);
							else vs.BackColor = System.Drawing.Color.FromArgb(Convert.ToInt32(nd2.Value, 16));
							break;
						case "BackColor2":
							if(vs is ViewStyleEx && ValidStringForColor(nd2.Value)) ((ViewStyleEx)vs).BackColor2 = ColorFromString(nd2.Value);
							break;
						case "GradientMode":
							if(vs is ViewStyleEx) ((ViewStyleEx)vs).GradientMode = (LinearGradientMode)Enum.Parse(typeof(LinearGradientMode), nd2.Value);
							break;
						case "ForeColor":
							if(ValidStringForColor(nd2.Value)) vs.ForeColor = ColorFromString(nd2.Value);
							else vs.ForeColor = System.Drawing.Color.FromArgb(Convert.ToInt32(nd2.Value, 16));
							break;
						case "FontName":
							fontName = nd2.Value;
							break;
						case "FontSize":
							fontSize = nd2.Value;
							break;
						case "FontStyle":
							fontStyle = nd2.Value;
							break;
						case "StyleOptions":
							vs.Options = (StyleOptions)Enum.Parse(typeof(StyleOptions), nd2.Value);
							break;
						case "HAlignment":
							vs.HAlignment = (HorzAlignment)Enum.Parse(typeof(HorzAlignment), nd2.Value);
							break;
						case "VAlignment":
							vs.VAlignment = (VertAlignment)Enum.Parse(typeof(VertAlignment), nd2.Value);
							break;
						case "DrawEndEllipsis":
							vs.DrawEndEllipsis = Convert.ToBoolean(nd2.Value);
							break;
						case "DrawFocusRect":
							vs.DrawFocusRect = Convert.ToBoolean(nd2.Value);
							break;
						case "WordWrap":
							vs.WordWrap = Convert.ToBoolean(nd2.Value);
							break;
						case "ParentStyleName":
							vs.ParentStyleName = (nd2.Value == "None") ? "" : nd2.Value;
							break;
					}
				}
			}
			// A font is built only when name, size and style were all present. If building it
			// fails, the style keeps its default font.
			if(fontName != "" && fontSize != "" && fontStyle != "")
			{
				try
				{
					System.Drawing.Font f = FontGenerator.GenerateFont(fontName, Convert.ToSingle(fontSize), (FontStyle)Enum.Parse(typeof(FontStyle), fontStyle));
					vs.Font = f;
				}
				catch{}
			}
            // A style missing from the table is dropped when newStyles is false. Otherwise an
            // entry is added under that name and then filled in.
            ViewStyle vst = (ViewStyle)(styles[vs.StyleName]);
			if(vst == null)
			{
				if(!newStyles) return;
				vst = styles.Add(vs.StyleName, "");
			}
			// All parsed values are copied onto the existing table object, so code already holding
			// that object sees the loaded values.
			vs.AssignTo(vst);
		}
	}
}
