// Jobs of the RSE parts (047 + 048, one project): the system diagnosis's alarm categories, written by the
// part's serializer into the installation's meta data (the meta service stand-in's folder Meta beside the
// start), read back by the RSE meta data service that the RSE business logic DLC serves, and the system
// diagnosis alarms of the categories made and checked by the part's business logic (DiagnosticAlarmV12).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Interfaces.Logic.Services;
using Siemens.Welrator.Rse.Logic.BusinessLogic;
using Siemens.Welrator.Rse.Logic.BusinessLogic.Serializers.AlarmCategories;
using Siemens.Welrator.Rse.Logic.Services;
using Siemens.Automation.UserProjectManagement.BL.PrimaryProject;
using Start.Entries;

namespace Start.Jobs
{
    static class Rse
    {
        [Job("rse-alarm-categories", "[--cpu SUBTYPE] ALARMID:TEXTLIST[:TEMPLATE]... [EVENTCLASS=ACK...] [-- CATEGORY...] - writes the alarm categories, the text templates they name and the send-and-acknowledge templates of the event classes "
            + "(ACK true or false) through the part's serializers into the installation's meta data (Meta/Systemdiagnostics beside the start, removed again at the end), reads them back through the RSE meta data service of the RSE business logic DLC, "
            + "and makes a system diagnosis alarm (DiagnosticAlarmV12) of each CATEGORY (an AlarmCategoryTypeId name or number) for a CPU of SUBTYPE (default S71500.CPU): its alarm number, text list (its category's) and whether it is acknowledged (from the send-and-acknowledge template of its event class); "
            + "an id the category schema doesn't hold, a category twice, a template file without templates or a CATEGORY without a category is refused by the part's code (the start ends with an error, exit code 1)")]
        static string AlarmCategories(string[] args)
        {
            string cpu = "S71500.CPU";
            if (args.Length > 1 && args[0] == "--cpu")
            {
                cpu = args[1];
                args = args.Skip(2).ToArray();
            }
            int separator = Array.IndexOf(args, "--");
            string[] metaArgs = separator < 0 ? args : args.Take(separator).ToArray();
            string[] categoryArgs = metaArgs.Where(a => !a.Contains("=")).ToArray();
            string[] templateArgs = metaArgs.Where(a => a.Contains("=")).ToArray();
            string[] alarmArgs = separator < 0 ? new string[0] : args.Skip(separator + 1).ToArray();
            if (categoryArgs.Length == 0)
            {
                throw new ArgumentException("usage: rse-alarm-categories [--cpu SUBTYPE] ALARMID:TEXTLIST[:TEMPLATE]... [EVENTCLASS=ACK...] [-- CATEGORY...]");
            }
            var log = new List<string>();
            var categories = new AlarmCategories
            {
                AlarmCategory = categoryArgs.Select(a => a.Split(':')).Select(p => new AlarmCategory
                {
                    alarmId = (AlarmCategoryAlarmId)int.Parse(p[0]),
                    textListType = (AlarmCategoryTextListType)int.Parse(p[1]),
                    alarmTextTemplateId = p.Length > 2 ? p[2] : null
                }).ToArray()
            };
            // The text templates the categories name (empty ones), and the send-and-acknowledge templates by event class.
            var textTemplates = new Siemens.Welrator.Rse.Logic.BusinessLogic.Serializers.AlarmTextTemplates.AlarmTextTemplates
            {
                AlarmTextTemplate = categories.AlarmCategory.Select(c => c.alarmTextTemplateId).Where(t => t != null).Distinct()
                    .Select(t => new Siemens.Welrator.Rse.Logic.BusinessLogic.Serializers.AlarmTextTemplates.AlarmTextTemplate { id = t, report = true }).ToArray()
            };
            var templates = new Siemens.Welrator.Rse.Logic.BusinessLogic.Serializers.AlarmTextTemplates.AlarmTextTemplates
            {
                AlarmTextTemplate = templateArgs.Select(a => a.Split('=')).Select(p => new Siemens.Welrator.Rse.Logic.BusinessLogic.Serializers.AlarmTextTemplates.AlarmTextTemplate
                {
                    id = p[0],
                    acknowledgement = bool.Parse(p[1]),
                    report = true
                }).ToArray()
            };
            // Written: the installation's meta data folder of the RSE (RseMetaFileAccess opens "Systemdiagnostics", a name 048's
            // factory fixes); the run removes the files and the folders it made again.
            string meta = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Meta");
            string folder = Path.Combine(meta, "Systemdiagnostics");
            string[] made = new[] { folder, meta }.Where(f => !Directory.Exists(f)).ToArray();
            Directory.CreateDirectory(folder);
            string file = Path.Combine(folder, "Simatic-Rse-AlarmCategories.xml");
            string textTemplateFile = Path.Combine(folder, "Simatic-Rse-AlarmTextTemplates.xml");
            string templateFile = Path.Combine(folder, "Simatic-Rse-AlarmSendAndAckTemplates.xml");
            try
            {
                try
                {
                    Write(file, categories);
                    Write(textTemplateFile, textTemplates);
                    Write(templateFile, templates);
                }
                catch (InvalidOperationException e)
                {
                    throw new InvalidOperationException($"write: refused, {e.Message} {e.InnerException?.Message}".TrimEnd(), e);
                }
                log.Add($"written: {categories.AlarmCategory.Length} categories ({new FileInfo(file).Length} bytes), {textTemplates.AlarmTextTemplate.Length} text and {templates.AlarmTextTemplate.Length} send-and-acknowledge templates");

                // Read: a meta data service of the RSE business logic's services (a new one, as the DLC's reads its files once).
                // The framework's primary project manager, whose project events the RSE business logic follows.
                if (Dlc.WorkingContext.DlcResolver.Get<IPrimaryProjectManager>() == null)
                {
                    Dlc.AddService(new PrimaryProjectManager());
                }
                var rse = (IServiceProvider)Dlc.Load(typeof(RseBusinessLogic).FullName);
                var metaData = new RseMetaDataService();
                metaData.Init(rse);
                IDictionary<int, Siemens.Welrator.RSE.Interfaces.Logic.BusinessLogic.Serializer.IAlarmCategory> read;
                try
                {
                    read = metaData.AlarmCategories;
                }
                catch (ArgumentException e)
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, log.Concat(new[] { $"read: refused, {e.GetType().Name}: {e.Message}" })), e);
                }
                log.Add($"read: {read.Count} categories, {metaData.AlarmTextTemplates.Count} text and {metaData.AlarmSendAndAckTemplates.Count} send-and-acknowledge templates");
                foreach (var category in read.Values.OrderBy(c => c.AlarmId))
                {
                    log.Add($"  alarm id {category.AlarmId}: text list {category.TextListType}, template {category.AlarmTextTemplateId ?? "none"}");
                }

                // Checked: the system diagnosis alarm of each category asked for, made by the business logic.
                var services = new Services(metaData, rse);
                // The CPU the alarms are made for: a controller of the project with the subtype given.
                var context = new CoreContext();
                ICoreObject plc = context.CreateObject(ControllerTargetData.TypeId, null, null);
                ((ICoreAttributes)plc.GetAttributeSet(typeof(ICoreAttributes))).Subtype = cpu;
                bool refused = false;
                foreach (string name in alarmArgs)
                {
                    if (!Enum.TryParse(name, out AlarmCategoryTypeId id))
                    {
                        log.Add($"{name}: no alarm category type");
                        refused = true;
                        continue;
                    }
                    try
                    {
                        // The alarm's text list is its category's.
                        var alarm = new DiagnosticAlarmV12(id, plc, services, read.TryGetValue((int)id, out var category) ? category.TextListType : 0, null);
                        log.Add($"{name} ({(int)id}): alarm number 0x{alarm.AlarmNumber:X8}, text list {alarm.TextListName}");
                        log.Add($"  acknowledged: {alarm.Acknowledgement}");
                    }
                    catch (InvalidOperationException e)
                    {
                        log.Add($"{name} ({(int)id}) refused: {e.Message}");
                        refused = true;
                    }
                }
                // A refusal ends the start with an error, as the parts' exceptions do: the lines go with it.
                if (refused)
                {
                    throw new InvalidOperationException(string.Join(Environment.NewLine, log));
                }
                return string.Join(Environment.NewLine, log);
            }
            finally
            {
                File.Delete(file);
                File.Delete(textTemplateFile);
                File.Delete(templateFile);
                foreach (string directory in made.Where(f => !Directory.EnumerateFileSystemEntries(f).Any()))
                {
                    Directory.Delete(directory);
                }
            }
        }

        /// <summary>Writes meta data as the part's serializer for its type does.</summary>
        static void Write(string file, object data)
        {
            using (var writer = XmlWriter.Create(file, new XmlWriterSettings { Indent = true }))
            {
                RseMetaDataService.GetXmlSerializer(data.GetType()).Serialize(writer, data);
            }
        }

        /// <summary>The RSE business logic's services, with the meta data service read for this run.</summary>
        sealed class Services : IServiceProvider
        {
            readonly IRseMetaDataService m_MetaData;
            readonly IServiceProvider m_Rse;

            internal Services(IRseMetaDataService metaData, IServiceProvider rse)
            {
                m_MetaData = metaData;
                m_Rse = rse;
            }

            public object GetService(Type serviceType) => serviceType == typeof(IRseMetaDataService) ? m_MetaData : m_Rse.GetService(serviceType);
        }
    }
}
