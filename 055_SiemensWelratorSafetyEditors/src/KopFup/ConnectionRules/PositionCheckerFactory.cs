/*
 * Returns a new position checker per call: FBD and LAD each get their own class, and any other
 * language throws ArgumentException. No services are registered.
 */
using System;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.ServiceContainer;

namespace Siemens.Welrator.Safety.Editors.KopFup.ConnectionRules
{
    internal class PositionCheckerFactory : AbstractFactory, IPositionCheckerFactory
    {
        public PositionCheckerFactory(IServiceContainer serviceContainer)
            : base(serviceContainer)
        {
        }

        public IPositionChecker Create(ProgrammingLanguage language)
        {
            if (language == ProgrammingLanguage.FBD)
            {
                return new PositionCheckerFBD();
            }
            else if (language == ProgrammingLanguage.LAD)
            {
                return new PositionCheckerLAD();
            }
            else
            {
                throw new ArgumentException("No Positionchecker for language" + language.ToString());
            }
        }

        /// <summary>
        /// Left empty because the created checkers take nothing from the service container.
        /// </summary>
        protected override void RegisterServices()
        {
        }
    }
}
