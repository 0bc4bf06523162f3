/*
 * Writes a global F-program context to a file named GlobalFProgramContext.xml in the temporary
 * folder. Generate checks the argument and keeps the context in a field. GenerateContents then
 * reads that field, has Map convert the context through GlobalFProgramContextSerializationMapper
 * into a serializable object, and writes that object out with XmlSerializer.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.FPlugin.CodedTreeExport.ContextTreeExport
{
    internal class GlobalFProgramContextExportGenerator
    {
        IGlobalFProgramContext m_GlobalFProgramContext = null;

        private string Outputpath
        {
            get
            {
                return Path.Combine(System.IO.Path.GetTempPath(), "GlobalFProgramContext.xml");
            }
        }

        public void Generate(IGlobalFProgramContext globalFProgramContext)
        {
            if (globalFProgramContext == null)
            {
                throw new ArgumentNullException("globalFProgramContext");
            }

            // The field must be set before GenerateContents runs, because that method reads the
            // context only from here; a null argument throws before the field changes.
            m_GlobalFProgramContext = globalFProgramContext;
            GenerateContents();
        }

        private void GenerateContents()
        {
            SerializableGlobalFProgramContext gAACTSerializable = Map(m_GlobalFProgramContext);

            // FileMode.Create truncates an existing file, so each export replaces the previous one
            // at the same path.
            using (FileStream writer = new FileStream(this.Outputpath, FileMode.Create))
            {
                XmlSerializer xmlSerializer = new XmlSerializer(typeof(SerializableGlobalFProgramContext));
                xmlSerializer.Serialize(writer, gAACTSerializable);
            }
        }

        private SerializableGlobalFProgramContext Map(IGlobalFProgramContext globalFProgramContext)
        {
            GlobalFProgramContextSerializationMapper mapper = new GlobalFProgramContextSerializationMapper();
            return mapper.Map(globalFProgramContext);
        }
    }
}
