using System;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Goto;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;

namespace Siemens.Welrator.Lang.CrossReference.DisplayInformation._LocationNavigator
{
    /// <summary>
    /// Goes to an object of the cross-reference: opens it in its editor (the edit command on the object),
    /// and names it by its name.
    /// </summary>
    public class StandardLocationNavigator : ILocationNavigator
    {
        private readonly ILocationNavigator m_Navigator;

        public StandardLocationNavigator(IDlcManager dlcManager, ICoreObject coreObject)
            : this(dlcManager, coreObject, null)
        {
        }

        /// <summary>Goes to the object with the arguments the editor is opened with (where in the object to go to).</summary>
        protected StandardLocationNavigator(IDlcManager dlcManager, ICoreObject coreObject, NameObjectCollection arguments)
        {
            if (coreObject == null)
            {
                throw new ArgumentNullException(nameof(coreObject));
            }

            DlcManager = dlcManager;
            CoreObject = coreObject;
            m_Navigator = Siemens.Automation.Basics.Goto.StandardLocationNavigator.Create(new StandardLocationNavigatorData
            {
                CommandId = "Application.EditObject",
                CommandObjects = new[] { coreObject },
                CommandArguments = arguments,
                LocationText = coreObject.GetName()
            });
        }

        protected IDlcManager DlcManager { get; }

        public ICoreObject CoreObject { get; }

        public event EventHandler Changed
        {
            add { m_Navigator.Changed += value; }
            remove { m_Navigator.Changed -= value; }
        }

        public MultiLanguageString LocationText => m_Navigator.LocationText;

        public bool CanGoto(IWorkingContext wc) => m_Navigator.CanGoto(wc);

        public void Goto(IWorkingContext wc, IMessageCell info) => m_Navigator.Goto(wc, info);
    }
}
