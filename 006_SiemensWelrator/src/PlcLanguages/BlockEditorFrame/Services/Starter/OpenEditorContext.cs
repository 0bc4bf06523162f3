/*
 * Carries one core object and its working context for opening a normal editor, on top of the
 * argument collection and trigger that the base class checks. The shorter constructors fill in an
 * empty argument collection and an Application.EditObject trigger for the object.
 */
using System;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame.Meta;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Starter
{
    /// <summary>
    /// Defines necessary arguments to open an editor
    /// </summary>
    public sealed class OpenEditorContext : OpenEditorContextBase
    {
        public OpenEditorContext(
            ICoreObject coreObject,
            IWorkingContext workingContext,
            NameObjectCollection arguments,
            IEditorTrigger trigger )
            : base( arguments, trigger )
        {
            CoreObject = coreObject ?? throw new ArgumentNullException( nameof( coreObject ) );
            WorkingContext = workingContext ?? throw new ArgumentNullException( nameof( workingContext ) );

            // Hack for mixed-mode editors - TypeName of the CommandObject must be 
            // orginal one (.S7Controller), otherwise comparison of links fails 
            // (WorkingContext.EditorObjectLinks, ModifiedCoreObjects().Contains() etc.)
            if( trigger != null
                && trigger.CommandObjects != null
                && trigger.CommandObjects.Count == 1 )
            {
                // Only a trigger with exactly one command object is changed. The entry is replaced
                // inside the trigger's own collection, so the caller's trigger keeps the swapped
                // object after construction.
                object commandObject = trigger.CommandObjects[0];
                if( commandObject is ICoreObject )
                {
                    IObjectTypeInfo commandObjectInfo = ( commandObject as ICoreObject ).GetObjectType();
                    // The type is matched by its full name; an object with no type info gives a
                    // null name and is left unchanged.
                    if( commandObjectInfo?.FullName == "Siemens.Simatic.HwConfiguration.Model.S7ControllerTargetData" )
                        trigger.CommandObjects[0] = coreObject;
                }
            }
        }


        public OpenEditorContext(
            ICoreObject coreObject,
            IWorkingContext workingContext,
            NameObjectCollection arguments )
            : this( coreObject, workingContext, arguments, new CommandEditorTrigger( coreObject, "Application.EditObject" ) )
        {
        }

        public OpenEditorContext(
            ICoreObject coreObject,
            IWorkingContext workingContext )
            : this( coreObject, workingContext, new NameObjectCollection() )
        {
        }

        public ICoreObject CoreObject { get; }

        public IWorkingContext WorkingContext { get; }
    }
}
