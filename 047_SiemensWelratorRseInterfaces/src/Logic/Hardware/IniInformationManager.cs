/*
 * Reads INI values by section type, section name and attribute name, with string and Int32 getters
 * that each take a default value and a test for whether a section exists. The second interface
 * supplies the INI content as a Stream.
 */
using System;
using System.IO;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.Utilities;
using Bootstrapper.XmlSchema;
using Siemens.Welrator.Classic;
using Siemens.Automation.CommonServices;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Hardware
{
    public interface IIniInformationManager
    {
        String GetIniString(SectionType type, String sectionName,
            String attributeName, String defaultValue);

        Int32 GetIniInt32(SectionType type, String sectionName,
            String attributeName, Int32 defaultValue);

        Boolean ExistsSection(SectionType type, String sectionName);
    }
    public interface IIniInformationReader
    {
        Stream GetIniInformation();
    }
}
