/*
 * Declares component metadata. An IComponentDescriptionProvider lists IComponentDescription
 * entries for a ProgrammingLanguage and a context string, and an IComponentCreator turns one
 * description into an IComponent. Two enums type a description's kind and its pre-creation choice.
 */
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Components;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Components
{
    public enum ComponentType
    {
        Service,
        Control
    }

    public interface IComponentCreator
    {
        IComponent CreateComponent(IComponentDescription componentDescription);
    }

    /// <summary>
    /// Implements IEquatable, so descriptions can be compared with each other for equality. Order
    /// is typed as string, so an ordinal sort puts "10" before "9".
    /// </summary>
    public interface IComponentDescription : IEquatable<IComponentDescription>
    {
        string Name { get; }
        string Factory { get; }
        ComponentType Type { get; }
        string Order { get; }
        bool DelayedCreation { get; }
        PreCreation PreCreation { get; }
    }

    /// <summary>
    /// NoPreCreation is 0 and therefore the default value.
    /// </summary>
    public enum PreCreation
    {
        NoPreCreation,
        PreCreateSynced,
        PreCreateAsync
    }

    public interface IComponentDescriptionProvider
    {
        IList<IComponentDescription> GetComponentDescriptions(ProgrammingLanguage language, string context);
    }
}
