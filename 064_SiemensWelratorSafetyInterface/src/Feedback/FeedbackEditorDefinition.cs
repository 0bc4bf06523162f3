using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Safety.Interface.Feedback
{
    /// <summary>
    /// Navigates from a feedback entry to its place: the object to edit is opened with the edit command, whose
    /// arguments select the place in its editor (the leaf of the safety administration, the runtime group, the
    /// network); or a navigator given by the object's own client is used. An empty definition navigates nowhere.
    /// Created by <see cref="FeedbackEditorDefinitionFactory"/>.
    /// </summary>
    public class FeedbackEditorDefinition : IFeedbackEditorDefinition
    {
        private readonly Func<ICoreObject> m_GetEditObject;
        private readonly IDictionary<string, object> m_Arguments;
        private readonly Func<ILocationNavigator> m_GetNavigator;

        internal FeedbackEditorDefinition(Func<ICoreObject> getEditObject, IDictionary<string, object> arguments)
        {
            m_GetEditObject = getEditObject;
            m_Arguments = arguments ?? new Dictionary<string, object>();
        }

        internal FeedbackEditorDefinition(Func<ILocationNavigator> getNavigator)
        {
            m_GetNavigator = getNavigator;
            m_Arguments = new Dictionary<string, object>();
        }

        /// <summary>
        /// True when this definition navigates nowhere.
        /// </summary>
        public bool IsEmpty
        {
            get { return m_GetEditObject == null && m_GetNavigator == null; }
        }

        public ILocationNavigator GetLocationNavigator(ICommandProcessor commandProcessor, IPathObject pathObject)
        {
            if (m_GetNavigator != null)
            {
                return m_GetNavigator();
            }

            ICoreObject editObject = m_GetEditObject == null ? null : m_GetEditObject();
            if (editObject == null || commandProcessor == null)
            {
                return null;
            }

            ICommand command = commandProcessor.CreateCommand(TiaCommandIds.Application.EditObject);
            if (command == null)
            {
                return null;
            }

            command.CommandObjects = new ArrayList { editObject };
            command.ContextObject = editObject;
            command.Arguments = new NameObjectCollection();
            foreach (KeyValuePair<string, object> argument in m_Arguments)
            {
                if (argument.Value != null)
                {
                    command.Arguments.Add(argument.Key, argument.Value);
                }
            }

            return new PathLocationNavigator(new CommandLocationNavigator(command), pathObject);
        }

        /// <summary>
        /// The command's navigator, shown with the text of the entry's location.
        /// </summary>
        private sealed class PathLocationNavigator : ILocationNavigator
        {
            private readonly ILocationNavigator m_Navigator;
            private readonly IPathObject m_PathObject;

            internal PathLocationNavigator(ILocationNavigator navigator, IPathObject pathObject)
            {
                m_Navigator = navigator;
                m_PathObject = pathObject;
            }

            public event EventHandler Changed
            {
                add { m_Navigator.Changed += value; }
                remove { m_Navigator.Changed -= value; }
            }

            public MultiLanguageString LocationText
            {
                get { return m_PathObject == null ? m_Navigator.LocationText : m_PathObject.LocationText; }
            }

            public void Goto(IWorkingContext wc, IMessageCell info)
            {
                m_Navigator.Goto(wc, info);
            }

            public bool CanGoto(IWorkingContext wc)
            {
                return m_Navigator.CanGoto(wc);
            }
        }
    }
}
