/*
 * Bundles what an instruction profile editor view needs to show one profile: the profile's core
 * object, a string-keyed dictionary of instruction elements with a root element, the device family
 * and programming language strings, and an optional session state. The constructor fills
 * everything except the session state, which stays null until it is assigned through its property.
 * Every property is a plain get/set with no checks. References such as the dictionary are stored
 * as passed, so callers and the payload share the same instances.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Lang.Model.Libraries;
using Siemens.Automation.Basics;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Resources;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Resource;
using Siemens.Automation.DomainServices;
using Siemens.Automation.Basics.Browsing;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.InstructionProfileEditor
{
    public class InstructionProfileEditorViewPayload
    {
        private ICoreObject m_ProfileCoreObject;

        private IDictionary<string, IInstructionElement> m_InstructionElements;

        private IInstructionElement m_RootInstructionElement;

        private string m_DeviceFamily;

        private string m_ProgrammingLanguage;

        /// <summary>
        /// Not set by the constructor, so it is null until a caller assigns SessionState.
        /// </summary>
        private InstructionProfileEditorViewSessionState m_SessionState;

        public ICoreObject ProfileCoreObject
        {
            get { return m_ProfileCoreObject; }
            set { m_ProfileCoreObject = value; }
        }

        /// <summary>
        /// The setter accepts any IDictionary, while the constructor requires a concrete
        /// Dictionary; both are stored as the same reference.
        /// </summary>
        public IDictionary<string, IInstructionElement> InstructionElements
        {
            get { return m_InstructionElements; }
            set { m_InstructionElements = value; }
        }

        public IInstructionElement RootInstructionElement
        {
            get { return m_RootInstructionElement; }
            set { m_RootInstructionElement = value; }
        }

        public string DeviceFamily
        {
            get { return m_DeviceFamily; }
            set { m_DeviceFamily = value; }
        }

        public string ProgrammingLanguage
        {
            get { return m_ProgrammingLanguage; }
            set { m_ProgrammingLanguage = value; }
        }

        public InstructionProfileEditorViewSessionState SessionState
        {
            get { return m_SessionState; }
            set { m_SessionState = value; }
        }

        /// <summary>
        /// Stores each argument as given, with no null checks; a null argument simply leaves the
        /// matching property null.
        /// </summary>
        public InstructionProfileEditorViewPayload(ICoreObject profileCoreObject, Dictionary<string, IInstructionElement> instructionElements,
            IInstructionElement rootInstructionElement, string deviceFamily, string programmingLanguage)
        {
            m_ProfileCoreObject = profileCoreObject;
            m_InstructionElements = instructionElements;
            m_RootInstructionElement = rootInstructionElement;
            m_DeviceFamily = deviceFamily;
            m_ProgrammingLanguage = programmingLanguage;
        }
    }
}
