// Job of the block interface (part 010 of the group LangGroup): a function block's interface as 010's business logic
// factory makes it (the "BlockInterface.Factory" DLC), set up as the block factory sets up a new block's interface, and
// written and read through its official XML export and import (XmlExportImport, which the declaration serves as
// IXmlExportImport).
extern alias LangGroup;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using LangGroup::Siemens.Welrator.Lang.BlockInterface;
using LangGroup::Siemens.Welrator.Lang.BlockInterface.Services.XmlExportImport;
using LangGroup::Siemens.Welrator.Lang.PLInternal.BlockInterface;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockLogic;
using Start.Entries;

namespace Start.Jobs
{
    static class LangBlockInterface
    {
        const string BlockInterfaceService = "BlockInterface.Factory";

        [Job("iface-xml", "NAME [XML...] - makes the function block FB1 NAME under PLC_1 with its block logic and block interface (010's business logic factory), "
            + "initializes the interface as the block factory does for a new block, exports it as official XML (XmlExportImportMode.OfficialXML) through the "
            + "IXmlExportImport its declaration serves, and imports each XML given through it (then exports again); a step the program refuses prints its refusal")]
        static string IfaceXml(string[] args)
        {
            if (args.Length == 0)
            {
                throw new ArgumentException("usage: iface-xml NAME [XML...]");
            }
            var lines = new List<string>();
            ICoreContext context = ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject plc = LangEditors.NewTarget(context);
            try
            {
                ICoreObject fb = LangBlocks.Blocks(context, plc, "FB1=" + args[0]).GetLinkedObjects(FolderData.AggregatedElements).Cast<ICoreObject>().Single();
                // The subtype the block builder gives a function block (its kind's name), as ext-source gives it.
                ((ICoreAttributes)fb.GetAttributeSet(typeof(ICoreAttributes))).Subtype = "FB";
                var interfaces = (IBusinessLogicObjectFactory)Dlc.Load(BlockInterfaceService);
                int cookie = CoreContext.BusinessLogicCookie(BlockInterfaceService);
                ((IBusinessLogicConnector)fb).SetBusinessLogic(cookie, interfaces.CreateBusinessLogicObject(fb, cookie));
                var block = (IBlock)fb.GetIECPLObject();
                // As the block factory's create path (BlockFactoryMainPath) sets up the interface of a new code block.
                lines.Add(Step($"initialize interface of {block.Name}", () =>
                {
                    ((IBLBlockInterfaceInternal)block.BlockInterface).Initialize(null, null);
                    return "done";
                }));
                var xml = (IXmlExportImport)((IDeclaration)block.BlockInterface).GetService(typeof(IXmlExportImport));
                lines.Add(Step("export", () => Export(xml)));
                foreach (string text in args.Skip(1))
                {
                    lines.Add(Step($"import {text}", () =>
                    {
                        using (XmlReader reader = XmlReader.Create(new StringReader(text)))
                        {
                            xml.Import(new XmlImportInfo(reader, XmlExportImportMode.OfficialXML));
                        }
                        return "imported; export: " + Export(xml);
                    }));
                }
            }
            finally
            {
                context.DeleteObjects(new[] { plc });
            }
            return string.Join(Environment.NewLine, lines);
        }

        /// <summary>The interface written by the official export, or the export's own "not exported" answer.</summary>
        static string Export(IXmlExportImport xml)
        {
            var text = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true }))
            {
                if (!xml.Export(new XmlExportInfo(writer, XmlExportImportMode.OfficialXML)))
                {
                    return "not exported";
                }
            }
            return "written" + Environment.NewLine + text;
        }

        static string Step(string what, Func<string> step)
        {
            try
            {
                return $"{what}: {step()}";
            }
            catch (Exception e)
            {
                while (e is TypeInitializationException && e.InnerException != null)
                {
                    e = e.InnerException;
                }
                System.Reflection.MethodBase where = new System.Diagnostics.StackTrace(e).GetFrames()?.FirstOrDefault()?.GetMethod();
                string message = e.Message.Split('\n')[0].TrimEnd('\r');
                return $"{what}: refused: {e.GetType().Name}: {message}{(where == null ? "" : $" (in {where.DeclaringType?.Name}.{where.Name.Split('.').Last()})")}";
            }
        }
    }
}
