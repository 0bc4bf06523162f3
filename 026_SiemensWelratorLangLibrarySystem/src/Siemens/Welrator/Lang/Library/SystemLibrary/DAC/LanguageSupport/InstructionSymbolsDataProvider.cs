/*
 * Collects instruction symbol names from the content.xml file in each system library project
 * directory. GetInstructionSymbols opens each existing file with a secure XML reader and appends
 * the names that ReadDataFromContentXml returns. That method hands each UILibElement subtree to
 * ReadInstructionData, which moves to the first Version element. ReadInstructionName then returns
 * the Name attribute of the next SpecificName whose NameKind is LDT. Any missing element along
 * this path throws InvalidOperationException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Siemens.Automation.Basics.Xml;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DAC.LanguageSupport
{
  class InstructionSymbolsDataProvider
  {
    public IEnumerable<string> GetInstructionSymbols()
    {
      var allSymbols = new List<string>();
      var libDirs = PLCLibraryUtilities.GetSystemLibraryProjectsPath();
      foreach(var libDir in libDirs)
      {
        var path = Path.Combine(libDir, "content.xml");
        // Directories without a content.xml are skipped. A file that exists but has no
        // UILibElement makes ReadDataFromContentXml throw, which ends the whole collection.
        if(File.Exists(path))
        {
          using(XmlReader xmlReader = SecureXmlTextReader.Create(path))
          {
            var libSymbols = ReadDataFromContentXml(xmlReader);
            // Results go into a List, so a name present in two libraries appears twice; duplicates
            // are dropped only within one file.
            allSymbols.AddRange(libSymbols);
          }
        }
      }
      return allSymbols;
    }

    internal IEnumerable<string> ReadDataFromContentXml(XmlReader xmlReader)
    {
      // The HashSet drops repeated names within one file, so two UILibElement entries both named X
      // yield a single X.
      var instructions = new HashSet<string>();
      while(xmlReader.Read())
      {
        if(xmlReader.IsStartElement() && xmlReader.Name == "UILibElement")
        {
          // ReadSubtree confines the inner reads to this element. Disposing it leaves the outer
          // reader on the element's end tag, so the outer loop resumes after it.
          using(var nestedReader = xmlReader.ReadSubtree())
          {
            var instructionData = ReadInstructionData(nestedReader);
            instructions.Add(instructionData);
          }
        }
      }
      if(instructions.Count == 0)
      {
        throw new InvalidOperationException("content.xml file has unknown format - UILibElement node not found");
      }
      return instructions;
    }

    private string ReadInstructionData(XmlReader xmlReader)
    {
      while(xmlReader.Read())
      {
        //this inner reader should see Version element - because it is first child
        if(xmlReader.IsStartElement() && xmlReader.Name == "Version")
        {
          return ReadInstructionName(xmlReader);
        }
      }
      throw new InvalidOperationException("Could not find InstructionName in lib xml");
    }

    private string ReadInstructionName(XmlReader xmlReader)
    {
      // Reading continues from Version to the end of the UILibElement subtree, so the first
      // SpecificName with NameKind LDT is accepted even if it lies outside Version's own children.
      while(xmlReader.Read())
      {
        //iterate to find name containers
        if(xmlReader.IsStartElement() && xmlReader.Name == "SpecificName" && xmlReader.GetAttribute("NameKind") == "LDT")
        {
          return xmlReader.GetAttribute("Name");
        }
      }
      throw new InvalidOperationException("Could not find InstructionName in lib xml");
    }
  }
}
