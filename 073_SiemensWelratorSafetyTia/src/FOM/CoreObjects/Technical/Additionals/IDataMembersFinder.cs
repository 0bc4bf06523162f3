/*
 * Declares a lookup of an IFDataMember by path; whether the member was found is reported through
 * the bool result.
 */
using System.Diagnostics.CodeAnalysis;
using JetBrains.Annotations;
using Siemens.Automation.ObjectFrame.Core;
using Siemens.Automation.ObjectFrame.Core.Aspects;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Technical.Additionals
{
    interface IDataMembersFinder
    {
        bool TryFindDataMember(string path, out IFDataMember fDataMember);
    }
}
