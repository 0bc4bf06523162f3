/*
 * Holds layout data, namely a start flag, a position and a size, with an Is...Defined flag for
 * each value that records whether it was given. Import reads each optional XML attribute, parses
 * it, then sets both the value and its flag, and reports malformed text through a helper. Export
 * writes only the defined values, so an attribute that was absent on import stays absent on
 * export, while a value of 0 that was given is kept.
 */
using System;
using System.Xml;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Openness {
  public class ViewInfoAttributesOpns {
    public static ViewInfoAttributesOpns Import(XmlReader xmlReader, string parentUid) {
      if (xmlReader == null) {
        throw new ArgumentNullException("xmlReader");
      }
      ViewInfoAttributesOpns viewInfoAttributesOpns = new ViewInfoAttributesOpns();

      // All five attributes are read up front; a missing one yields null.
      string start = xmlReader.GetAttribute(OpennessAttributeNames.Start);
      string posX = xmlReader.GetAttribute(OpennessAttributeNames.XPos);
      string posY = xmlReader.GetAttribute(OpennessAttributeNames.YPos);
      string width = xmlReader.GetAttribute(OpennessAttributeNames.Width);
      string height = xmlReader.GetAttribute(OpennessAttributeNames.Height);
      bool IsUIdDefined = false;
      int outUId = 0;
      // The UId is read only to give error messages a context; this class does not store it.
      GeneralAttributesOpns.Import(xmlReader, parentUid, ref IsUIdDefined, ref outUId); // UId is valid attribute to ViewInfo
      if (IsUIdDefined) {
        parentUid = outUId.ToString();
      }

      // A missing or empty attribute is not an error; the value just stays undefined.
      if (!string.IsNullOrEmpty(start)) {
        bool startBool;
        // bool.TryParse accepts "true" or "False" in any letter case but not "1", so "1" goes to
        // the wrong-type error.
        if (bool.TryParse(start, out startBool)) {
          viewInfoAttributesOpns.Start = startBool;
          viewInfoAttributesOpns.IsStartDefined = true;
        }
        else OpnsStaticHelper2.ThrowWrongTypeException(OpennessAttributeNames.Start, typeof(bool).ToString(), start, parentUid);
      }

      if (!string.IsNullOrEmpty(posX)) {
        int posXInt;
        // An int is required, so "-20" is accepted while "12.5" goes to the wrong-type error; the
        // same rule holds for YPos, Width and Height.
        if (int.TryParse(posX, out posXInt)) {
          viewInfoAttributesOpns.XPos = posXInt;
          viewInfoAttributesOpns.IsXPosDefined = true;
        }
        else OpnsStaticHelper2.ThrowWrongTypeException(OpennessAttributeNames.XPos, typeof(int).ToString(), posX, parentUid);
      }

      if (!string.IsNullOrEmpty(posY)) {
        int posYInt;
        if (int.TryParse(posY, out posYInt)) {
          viewInfoAttributesOpns.YPos = posYInt;
          viewInfoAttributesOpns.IsYPosDefined = true;
        }
        else OpnsStaticHelper2.ThrowWrongTypeException(OpennessAttributeNames.YPos, typeof(int).ToString(), posY, parentUid);
      }

      if (!string.IsNullOrEmpty(width)) {
        int widthInt;
        if (int.TryParse(width, out widthInt)) {
          viewInfoAttributesOpns.Width = widthInt;
          viewInfoAttributesOpns.IsWidthDefined = true;
        }
        else OpnsStaticHelper2.ThrowWrongTypeException(OpennessAttributeNames.Width, typeof(int).ToString(), width, parentUid);
      }

      if (!string.IsNullOrEmpty(height)) {
        int heightInt;
        if (int.TryParse(height, out heightInt)) {
          viewInfoAttributesOpns.Height = heightInt;
          viewInfoAttributesOpns.IsHeightDefined = true;
        }
        else OpnsStaticHelper2.ThrowWrongTypeException(OpennessAttributeNames.Height, typeof(int).ToString(), height, parentUid);
      }

      return viewInfoAttributesOpns;
    }

    /// <summary>
    /// There is no null check, so both the writer and the attributes must be non-null.
    /// </summary>
    internal static void Export(XmlWriter xmlWriter, ViewInfoAttributesOpns viewInfoAttributesOpns) {
      if (viewInfoAttributesOpns.IsStartDefined) {
        // bool.ToString writes "True" or "False", which bool.TryParse reads back on import.
        xmlWriter.WriteAttributeString(OpennessAttributeNames.Start, viewInfoAttributesOpns.Start.ToString());
      }
      if (viewInfoAttributesOpns.IsXPosDefined) {
        xmlWriter.WriteAttributeString(OpennessAttributeNames.XPos, viewInfoAttributesOpns.XPos.ToString());
      }
      if (viewInfoAttributesOpns.IsYPosDefined) {
        xmlWriter.WriteAttributeString(OpennessAttributeNames.YPos, viewInfoAttributesOpns.YPos.ToString());
      }
      if (viewInfoAttributesOpns.IsWidthDefined) {
        xmlWriter.WriteAttributeString(OpennessAttributeNames.Width, viewInfoAttributesOpns.Width.ToString());
      }
      if (viewInfoAttributesOpns.IsHeightDefined) {
        xmlWriter.WriteAttributeString(OpennessAttributeNames.Height, viewInfoAttributesOpns.Height.ToString());
      }
    }

    public bool Start { get; set; }
    public bool IsStartDefined { get; set; }

    public int XPos { get; set; }
    public bool IsXPosDefined { get; set; }

    public int YPos { get; set; }
    public bool IsYPosDefined { get; set; }

    public int Width { get; set; }
    public bool IsWidthDefined { get; set; }

    public int Height { get; set; }
    public bool IsHeightDefined { get; set; }

    public ViewInfoAttributesOpns() {

    }

  }
}
