/*
 * Wraps a folder of tag tables: it lists the tag tables gathered under it and collects the user
 * constants of all of them into one list.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Cores
{
    internal class TagtableFolder : Folder, ITagtableFolder
    {
        public TagtableFolder(ICoreObject coreObject, IFailsafeObjectFactory failsafeObjectFactory,IFomTechnicalCoreObjectsBlFactory fomTechnicalCoreObjectsBlFactory)
            : base(coreObject, failsafeObjectFactory, fomTechnicalCoreObjectsBlFactory)
        {
        }

        public IEnumerable<ITagtable> TagTables
        {
            get
            {
                CheckForIsValid();
                return GetAggregatedElements<ITagtable>();
            }
        }

        public IEnumerable<IUserConstant> AllUserConstants
        {
            get
            {
                CheckForIsValid();
                // Builds the list eagerly on each read, in table order; each table's UserConstants
                // runs its own validity check, so an invalid table stops the whole enumeration.
                var udtList = new List<IUserConstant>();
                foreach (var tagtable in TagTables)
                {
                    foreach (var udtconst in tagtable.UserConstants)
                    {
                        udtList.Add(udtconst);
                    }
                }
                return udtList;
            }
        }
    }
}
