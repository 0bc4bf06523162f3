using System;
using System.Diagnostics;
using System.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.CompilerSettings;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.V12_0.DebugInformation
{
   internal class DebugInformationManagerV12_0 : DebugInformationManagerGeneral
   {
      protected DebugInformationManagerV12_0()
      {
      }
      public DebugInformationManagerV12_0(ICompileUnit compileUnit)
         : base(compileUnit)
      { }

      /// <summary>
      /// The same literal is compared in every version check in this class, so changing it here
      /// alone would make newly written data fail those checks.
      /// </summary>
      public override string GetCurrentVersionString()
      {
         return "13.0.1.0";
      }

      protected override string ReadContentGetNodeElementTagName()
      {
         return "DIElement";
      }

      /// <summary>
      /// Returns true only for MC7 when the element's type matches the compile unit's language and
      /// the version matches; a null element, another target, another version or another language
      /// yields false.
      /// </summary>
      protected override bool WriteElementForCurrentLanguage(IDebugInformationCollectionKeyProvider diElement, TargetType target, string xmlVersionString)
      {
         if (diElement == null)
            return false;

         // FreeDiagram is not in this list, so it returns false here even though
         // CreateDeserializeableDIObject accepts it.
         ProgrammingLanguage programmingLanguage = DebugInformationCommonHelper.GetProgrammingLanguageForDebugInfo(this.CompileUnit);
         if (target == TargetType.MC7)
         {
            if (programmingLanguage == ProgrammingLanguage.STL)
            {
               if (xmlVersionString != "13.0.1.0")
                  return false;

               return diElement is DebugInformationSTLClassicV12_0;
            }
            else if (programmingLanguage == ProgrammingLanguage.FLDiagram || programmingLanguage == ProgrammingLanguage.FDL)
            {
               if (xmlVersionString != "13.0.1.0")
                  return false;

               return diElement is DebugInformationFLDClassicV12_0;
               
            }
            return false;
         }

         return false;
      }
      /// <summary>
      /// Returns false only for a non-MC7 target or an unhandled language; a handled language with
      /// a different version returns true with dIObject still null, so a true result does not
      /// guarantee an object.
      /// </summary>
      protected override bool CreateDeserializeableDIObject(string versionString, ProgrammingLanguage debugInformationProgrammingLanguage, TargetType targetType, out IDebugInformationObjectSerializable dIObject)
      {
         dIObject = null;
         if (targetType != TargetType.MC7)
            return false;

         if (debugInformationProgrammingLanguage == ProgrammingLanguage.STL)
         {
            if (versionString != "13.0.1.0")
               return true;

            dIObject = new DebugInformationSTLClassicV12_0(-1);
            return true;
         }
         else if (debugInformationProgrammingLanguage == ProgrammingLanguage.FLDiagram
                 || debugInformationProgrammingLanguage == ProgrammingLanguage.FDL
                 || debugInformationProgrammingLanguage == ProgrammingLanguage.FreeDiagram)
         {
            if (versionString != "13.0.1.0")
               return true;

            dIObject = new DebugInformationFLDClassicV12_0(-1);
            return true;
         }
         return false;
      }

      /// <summary>
      /// Both arguments must be DebugInformationBaseV12_0 instances, otherwise
      /// NotImplementedException is thrown; the same reference compares as 0 before any type check.
      /// </summary>
      protected override int CompareInc(IDebugInformationCollectionKeyProvider x, IDebugInformationCollectionKeyProvider y)
      {
         if (x == null)
            throw new ArgumentNullException("x");
         if (y == null)
            throw new ArgumentNullException("y");

         if (x == y)
            return 0;

         bool isClassic_x = false;
         bool isClassic_y = false;

         if (x is DebugInformationBaseV12_0)
            isClassic_x = true;
         else
            throw new NotImplementedException("Unkown type of x: " + x.GetType().ToString());

         if (y is DebugInformationBaseV12_0)
            isClassic_y = true;
         else
            throw new NotImplementedException("Unkown type of y: " + y.GetType().ToString());

         if (isClassic_x && isClassic_y)
            return DebugInformationBaseV12_0.CompareInc(x, y);
         else if (!isClassic_x && isClassic_y)
            return 1;
         else if (isClassic_x && !isClassic_y)
            return -1;

         return 0;
      }

      /// <summary>
      /// Null, empty and any string other than the exact version fail, with ordinal case-sensitive
      /// comparison.
      /// </summary>
      protected override bool IsDebugInformationXMLVersionValid(string versionString)
      {
         if (string.IsNullOrEmpty(versionString))
            return false;

         if (versionString != "13.0.1.0")
            return false;

         return true;
      }


      /// <summary>
      /// Read back by ReadPrologCheckMC7Length and compared with the loadable binary's length.
      /// </summary>
      protected override void WritePrologWriteMC7LengthAttribute(XmlWriter contentWriter, int currentMC7Length)
      {
         contentWriter.WriteAttributeString("MC7Length", currentMC7Length.ToString());
      }
      protected override void WritePrologWriteLanguageAttribute(XmlWriter contentWriter)
      {
         // Writes the enum name, which ReadPrologCheckLanguage parses back with Enum.Parse and
         // compares with the same property.
         contentWriter.WriteAttributeString("Lang", this.CompileUnit.ProgrammingLanguage.ToString());
      }
      protected override void WritePrologWriteTimeStampAttribute(XmlWriter contentWriter, long ts_UTC)
      {
         // Written as a decimal number that ReadPrologCheckTimeStamp interprets as a UTC file
         // time.
         contentWriter.WriteAttributeString("TimeStamp", ts_UTC.ToString());
      }
      protected override void WritePrologWriteRootTag(XmlWriter contentWriter)
      {
         contentWriter.WriteStartElement("DebugInfo");
      }
      protected override void WritePrologWriteVersionAttribute(XmlWriter contentWriter, string xmlVersionString)
      {
         contentWriter.WriteAttributeString("Version", xmlVersionString);
      }
      protected override void WritePrologWriteTargetSystemAttribute(XmlWriter contentWriter, string targetSystem)
      {
         contentWriter.WriteAttributeString("TargetSystem", targetSystem);
      }

      /// <summary>
      /// Unlike the other prolog checks, a wrong root tag throws instead of returning false.
      /// </summary>
      protected override bool ReadPrologCheckRootTag(XmlReader contentReader)
      {
         if (contentReader.Name != "DebugInfo")
            throw new Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugInformationException("Root Tag 'DebugInfo' not found");
         return true;
      }
      /// <summary>
      /// The read value is passed out even when invalid, so the caller can see what was found.
      /// </summary>
      protected override bool ReadPrologCheckVersionString(XmlReader contentReader, out string versionString)
      {
         bool ret = true;
         versionString = contentReader.GetAttribute("Version");

         if (IsDebugInformationXMLVersionValid(versionString) == false)
            ret = false;

         return ret;
      }
      /// <summary>
      /// A missing or non-numeric TimeStamp passes; only a parsed value is checked. It must lie
      /// between 0 and DateTime.MaxValue.Ticks, and after conversion as a UTC file time it must
      /// equal the parent's compile time exactly.
      /// </summary>
      protected override bool ReadPrologCheckTimeStamp(XmlReader contentReader)
      {
         string timeStamp = contentReader.GetAttribute("TimeStamp");
         long tsutc;
         if (timeStamp != null)
         {
            if (long.TryParse(timeStamp, out tsutc))
            {
               System.DateTime compileTime;
               if (tsutc < 0 || tsutc > System.DateTime.MaxValue.Ticks)
                  return false;

               compileTime = DateTime.FromFileTimeUtc(tsutc);
               if (CompileUnit.Parent.TimeStamps.CompileTime != compileTime)
                  return false;
            }
         }

         return true;
      }
      /// <summary>
      /// Calls to this method are compiled only in DEBUG builds.
      /// </summary>
      [Conditional("DEBUG")]
      private static void LogAbortParsingOfDi()
      {
      }
      /// <summary>
      /// A missing attribute or any case-sensitive difference from expectedTargetSystem returns
      /// false.
      /// </summary>
      protected override bool ReadPrologCheckTargetSystem(XmlReader contentReader, string expectedTargetSystem)
      {
         bool ret = true;
         string targetSystem = contentReader.GetAttribute("TargetSystem");
         if (targetSystem == null || targetSystem != expectedTargetSystem)
            ret = false;

         return ret;
      }
      /// <summary>
      /// A missing or empty attribute passes. An unparseable value becomes -1, so for example "abc"
      /// against a binary length of 120 returns false.
      /// </summary>
      protected override bool ReadPrologCheckMC7Length(XmlReader contentReader)
      {
         bool ret = true;
         string mc7Length = contentReader.GetAttribute("MC7Length");
         if (string.IsNullOrEmpty(mc7Length) == false)
         {
            int readMC7Length;
            if (int.TryParse(mc7Length, out readMC7Length) == false)
               readMC7Length = -1;

            if (this.GetMC7LengthFromLoadableBinary() != readMC7Length)
               ret = false;
         }
         return ret;
      }
      /// <summary>
      /// Enum.Parse here is case-sensitive and also accepts numeric strings. A missing attribute or
      /// unknown name makes it throw, and that is rethrown as DebugInformationException; a valid
      /// but different language returns false.
      /// </summary>
      protected override bool ReadPrologCheckLanguage(XmlReader contentReader)
      {
         string languageString = contentReader.GetAttribute("Lang");

         if (contentReader == null)
            throw new ArgumentNullException("contentReader");

         try
         {
            ProgrammingLanguage lang = (ProgrammingLanguage)Enum.Parse(typeof(ProgrammingLanguage), languageString);
            if (this.CompileUnit.ProgrammingLanguage != lang)
               return false;
         }
         catch (Exception exc)
         {
            throw new Siemens.Welrator.Lang.FLDiagram.DebugInfo.DebugInformationException("Debug Information Language Check failed", exc);
         }
         return true;
      }
   }
}
