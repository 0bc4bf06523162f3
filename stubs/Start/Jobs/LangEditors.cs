// Jobs of the PLC languages' editors (part 006 of the group LangGroup): a block opened in its editor through
// the edit command of 006's editor starter facade DLC, run by the command processor (a framework stand-in), with the
// editor registry the facade's starters keep. The blocks are made through the object-frame stand-in under a controller
// target of the project's context.
extern alias LangGroup;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Model;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Registry;
using LangGroup::Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Idents;
using Start.Entries;

namespace Start.Jobs
{
    static class LangEditors
    {
        [Job("open-block", "[readonly] NAME:TYPE:LANGUAGE... - makes code blocks (TYPE e.g. FB, FC, OB; LANGUAGE e.g. LAD, FBD, ST, Awl) under a controller target (readonly: in a project open read-only, a reference project) and opens each in its editor with the edit command (Application.EditObject) of 006's editor starter facade DLC, run through the command processor: prints the command's result, the editor registered for the block (006's editor registry) and, as the facade's callers ask it, the result of opening the block's editor; where the editor starter the facade picks does not attach, its refusal with what the starter's attach threw")]
        static string OpenBlock(string[] args)
        {
            bool readOnly = args.Length > 0 && args[0] == "readonly";
            string[] blocks = args.Skip(readOnly ? 1 : 0).ToArray();
            if (blocks.Length == 0)
            {
                throw new ArgumentException("usage: open-block [readonly] NAME:TYPE:LANGUAGE...");
            }
            // A reference project is a context of its own, open read-only once its objects are made.
            ICoreContext context = readOnly ? new CoreContext { WorkingContext = Dlc.WorkingContext }
                : ((ICorePersistence)Dlc.Load("Siemens.Automation.ObjectFrame.CorePersistence")).ProjectContext;
            ICoreObject target = NewTarget(context);
            try
            {
                var made = new List<ICoreObject>();
                foreach (string text in blocks)
                {
                    string[] f = text.Split(':');
                    if (f.Length != 3)
                    {
                        throw new ArgumentException($"a block is NAME:TYPE:LANGUAGE: {text}");
                    }
                    ICoreObject block = CodeBlockData.CreateInstance(context, target);
                    ((ICoreAttributes)block.GetAttributeSet(typeof(ICoreAttributes))).Name = f[0];
                    var source = (IGeneralBlockSourceData)block.GetAttributeSet(typeof(IGeneralBlockSourceData));
                    source.BlockType = (BlockType)Enum.Parse(typeof(BlockType), f[1], true);
                    source.BlockLanguage = (ProgrammingLanguage)Enum.Parse(typeof(ProgrammingLanguage), f[2], true);
                    made.Add(block);
                }
                if (readOnly)
                {
                    ((CoreContext)context).IsReadOnly = true;
                }

                var processor = (ICommandProcessor)Dlc.Load("Siemens.Automation.CommonServices.CommandProcessor");
                var facade = (ICommandTarget)Dlc.Load("Siemens.Welrator.PlcLanguages.BlockEditorFrame.EditorStarterFacade");
                var registry = (IEditorRegistry)Dlc.Load("Siemens.Welrator.PlcLanguages.BlockEditorFrame.EditorRegistry");
                var lines = new List<string>();
                foreach (ICoreObject block in made)
                {
                    string edit, open;
                    try
                    {
                        edit = processor.Execute(processor.CreateCommand("Application.EditObject", new List<ICoreObject> { block }, null, facade)).CommandResult.ReturnCode.ToString();
                    }
                    catch (EditorStarterException e)
                    {
                        edit = Refused(e);
                    }
                    try
                    {
                        OpenEditorResult opened = ((IEditorStarter)facade).OpenEditor(new OpenEditorContext(block, Dlc.WorkingContext));
                        open = $"{(opened.HasEditor ? opened.Editor.Id : "no editor")} ({opened.Hint})";
                    }
                    catch (EditorStarterException e)
                    {
                        open = Refused(e);
                    }
                    IEditor editor = registry.GetRegisteredEditor(block);
                    lines.Add($"{block.GetName()}: edit command {edit}, editor registered: {(editor == null ? "none" : editor.Id)}, open editor: {open}");
                }
                return string.Join(Environment.NewLine, lines);
            }
            finally
            {
                ((CoreContext)context).IsReadOnly = false;
                context.DeleteObjects(new[] { target });
            }
        }

        /// <summary>A starter the facade picked that did not attach: the facade's refusal and what the starter's attach threw.</summary>
        static string Refused(EditorStarterException e)
        {
            Exception cause = Dlc.Failed.Where(f => e.Message.Contains(f.Key.Substring(f.Key.LastIndexOf('.') + 1).Replace("Dlc", string.Empty))).Select(f => f.Value).FirstOrDefault();
            return $"refused: {e.Message}" + (cause == null ? string.Empty : $" ({cause.GetType().Name}: {cause.Message.Replace(Environment.NewLine, " ")})");
        }

        /// <summary>A controller of the project named PLC_1 (or the name given), the stand-in S7-1500 with its device description.</summary>
        internal static ICoreObject NewTarget(ICoreContext context, string name = "PLC_1")
        {
            ICoreObject project = context.EnvironmentRootObject != null && context.EnvironmentRootObject.IsTypeOf(ProjectData.FullName)
                ? context.EnvironmentRootObject
                : context.CreateObject(ProjectData.TypeId, null, null);
            ICoreObject target = context.CreateObject(S7ControllerTargetData.TypeId, project, null);
            ((CoreContext)context).SetTarget(target);
            var targetAttributes = (ICoreAttributes)target.GetAttributeSet(typeof(ICoreAttributes));
            targetAttributes.Name = name;
            Trace1500Configuration.Describe(target);
            return target;
        }
    }
}
