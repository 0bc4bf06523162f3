/*
 * Turns the subtype "Safety" into "IECPL" on library master copies that are due for upgrade. Run
 * hands off to Convert. Convert asks the object collector for each LibraryMasterCopyData core
 * object, wraps each one through the failsafe object factory, and changes the subtype in place.
 */
using System;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Convert.ConvertTasks.ModelConvert.Interfaces;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Convert.ConvertTasks.DataConvert
{
    /// <summary>
    /// Change 'SubType' property of safety master copy from 'Safety' to 'IECPL'
    /// </summary>
    internal class MasterCopySafetySubtypeConvertTask : BaseConvertTask<MainConvertContext>
    {
        private readonly IObjectCollector m_ObjectCollector;
        private readonly IFailsafeObjectFactory m_ObjectFactory;

        public MasterCopySafetySubtypeConvertTask(IObjectCollector objectCollector, IFailsafeObjectFactory objectFactory)
        {
            if (objectCollector == null)
                throw new ArgumentNullException(nameof(objectCollector));
            if (objectFactory == null)
                throw new ArgumentNullException(nameof(objectFactory));

            m_ObjectCollector = objectCollector;
            m_ObjectFactory = objectFactory;
        }

        public override void Run()
        {
            Convert();
        }

        private void Convert()
        {
            foreach (ICoreObject fblockCore in m_ObjectCollector.GetObjectsToUpgrade(typeof(LibraryMasterCopyData)))
            {
                // An object the factory cannot wrap, or whose wrapper is not valid, is skipped,
                // and the loop goes on with the next one.
                if (!m_ObjectFactory.TryCreate<IFObject>(fblockCore, out IFObject actObject) || !actObject.IsValid)
                    continue;
                // The comparison ignores case, so "safety" is changed too; any other subtype is
                // left as it is.
                if (actObject.SubType.Equals("Safety", StringComparison.InvariantCultureIgnoreCase))
                    actObject.SubType = "IECPL";
            }
        }
    }

}
