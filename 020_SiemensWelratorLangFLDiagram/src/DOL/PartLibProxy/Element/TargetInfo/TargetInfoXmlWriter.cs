/*
 * Serializes an FLD target description as a Target element. Its Name attribute is the target
 * enum's text, followed by one Flags child for each set flag bit and one Languages child for each
 * programming language. WriteTarget is the entry point and rejects null, and the private methods
 * write each part inside using blocks that close their elements.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.Xml;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram.PartLibProxy;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PartLibProxy.Element.TargetInfo
{
    internal class TargetInfoXmlWriter : XmlWriterBase
    {
        public TargetInfoXmlWriter(XmlWriter xmlWriter)
            : base(xmlWriter)
        {
        }

        #region private methods

        private void WriteNodeTarget(IFLDTargetInfo targetInfo)
        {
            if (targetInfo != null)
            {
                using (WriteStartElement("Target"))
                {
                    WriteAttributeString("Name", targetInfo.Target.ToString());
                    WriteNodeFlags(targetInfo);
                    WriteNodeProgrammingLanguages(targetInfo);
                }
            }
        }

        private void WriteNodeProgrammingLanguages(IFLDTargetInfo targetInfo)
        {
            // A null or empty language list writes no Languages elements; each language becomes
            // its own element holding the enum name.
            IList<ProgrammingLanguage> languages = targetInfo.Languages;
            if (languages != null && languages.Count > 0)
            {
                foreach (ProgrammingLanguage language in languages)
                {
                    using (WriteStartElement("Languages"))
                    {
                        XmlWriter.WriteValue(language.ToString());
                    }
                }
            }
        }

        private void WriteNodeFlags(IFLDTargetInfo targetInfo)
        {
            if (targetInfo.Flags != FLDTargetFlag.None)
            {
                FLDTargetFlag flags = targetInfo.Flags;
                List<FLDTargetFlag> flagsToWrite = new List<FLDTargetFlag>();

                // Splits the combined value into single bits, lowest first, so each set bit is
                // written separately. For example, a flags value of 5 has bits 0 and 2 set and
                // gives two Flags elements for the values 1 and 4; a bit without a named member is
                // written as its number.
                for (int iShift = 0; iShift < 32; iShift++)
                {
                    int currentFlag = (int)flags & (1 << iShift);
                    if (currentFlag != 0)
                    {
                        FLDTargetFlag flag = (FLDTargetFlag)currentFlag;
                        flagsToWrite.Add(flag);
                    }
                }

                if (flagsToWrite.Count > 0)
                {
                    foreach (FLDTargetFlag flag in flagsToWrite)
                    {
                        using (WriteStartElement("Flags"))
                        {
                            XmlWriter.WriteValue(flag.ToString());
                        }
                    }
                }
            }
        }

        #endregion private methods

        #region public methods

        public bool WriteTarget(IFLDTargetInfo targetInfo)
        {
            // Always returns true; a null target throws ArgumentNullException before anything is
            // written.
            bool res = true;

            if (targetInfo == null)
            {
                throw new ArgumentNullException("targetInfo");
            }

            WriteNodeTarget(targetInfo);

            return res;
        }

        #endregion public methods
    }
}
