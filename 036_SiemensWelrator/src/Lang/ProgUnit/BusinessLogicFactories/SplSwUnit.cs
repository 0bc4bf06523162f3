/*
 * Stands for one unit of a SplSwUnitManager, either the default unit backed by the controller
 * target or a unit object of its program units folder. Only CoreObject, IsDefaultUnit, reading
 * Name and Manager give answers. The Name setter and every other member throw
 * NotSupportedException, so callers must not ask these units for code elements, references,
 * dependency clouds, ids, client keys or services.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.ProgUnit.DOLExternal;
using Siemens.Welrator.Lang.ProgUnit.DOLInternal;

namespace Siemens.Welrator.Lang.ProgUnit.BusinessLogicFactories
{
    /// <summary>
    /// A software unit of a <see cref="SplSwUnitManager"/>: the default unit (its object the controller target) or a unit object
    /// of the target's program units folder; its name is its object's. Its code elements, references and dependencies are not
    /// read here.
    /// </summary>
    internal sealed class SplSwUnit : ISplSwUnit
    {
        readonly SplSwUnitManager m_Manager;

        /// <summary>
        /// The manager makes the default unit (target, true) in its own constructor and folder
        /// units (unit object, false) in its FindUnit, where it caches them, so each unit object
        /// gets one instance.
        /// </summary>
        public SplSwUnit(SplSwUnitManager manager, ICoreObject coreObject, bool isDefaultUnit)
        {
            m_Manager = manager;
            CoreObject = coreObject;
            IsDefaultUnit = isDefaultUnit;
        }

        /// <summary>
        /// The setter is public, and Name is read from whatever object is set here at the time of
        /// the call.
        /// </summary>
        public ICoreObject CoreObject { get; set; }

        public bool IsDefaultUnit { get; }

        public string Name
        {
            // The name is read anew on every call; the manager's FindUnit by name returns the
            // first match, the default unit coming first, so a folder unit named like the target
            // is never found by name.
            get => CoreObject.GetName();
            set => throw new NotSupportedException("units are not renamed here");
        }

        public ISplSwUnitManager Manager => m_Manager;

        /// <summary>
        /// The explicit ISwUnit view hands out the same manager instance as the typed property, so
        /// both views see the same cached units.
        /// </summary>
        ISwUnitManager ISwUnit.Manager => m_Manager;

        public IReadOnlyList<ISplSwUnitCodeElement> GetCodeElements() => throw new NotSupportedException(Unread);

        IReadOnlyList<ISwUnitCodeElement> ISwUnit.GetCodeElements() => throw new NotSupportedException(Unread);

        public void BuildDownloadDependencyCloud(List<ISplSwUnit> unitDependencyCloud) => throw new NotSupportedException(Unread);

        public void BuildCompileDependencyCloud(List<ISplSwUnit> unitDependencyCloud) => throw new NotSupportedException(Unread);

        public IReadOnlyCollection<ISplSwUnitCodeElement> GetUnitElementsByTypes(SplUnitCodeElementType codeElementTypes) => throw new NotSupportedException(Unread);

        public ICoreObject LookupSystemfolder(string folderIdentifier) => throw new NotSupportedException(Unread);

        public ISplSwUnitReferenceManager ReferenceManager => throw new NotSupportedException(Unread);

        ISwUnitReferenceManager ISwUnit.ReferenceManager => throw new NotSupportedException(Unread);

        public ISplSwUnitNotificationProvider NotificationProvider => throw new NotSupportedException(Unread);

        public int Id { get => throw new NotSupportedException(Unread); set => throw new NotSupportedException(Unread); }

        public CoreTextAttribute CommentObject { get => throw new NotSupportedException(Unread); set => throw new NotSupportedException(Unread); }

        public string Author { get => throw new NotSupportedException(Unread); set => throw new NotSupportedException(Unread); }

        public IEnumerable<string> ClientKey { get => throw new NotSupportedException(Unread); set => throw new NotSupportedException(Unread); }

        public string DefaultNamespace { get => throw new NotSupportedException(Unread); set => throw new NotSupportedException(Unread); }

        public object GetService(Type serviceType) => throw new NotSupportedException(Unread);

        /// <summary>
        /// Shared message of every member that reports unread content; a const may be declared
        /// after its uses in C#.
        /// </summary>
        const string Unread = "a unit's content is not read here";
    }
}
