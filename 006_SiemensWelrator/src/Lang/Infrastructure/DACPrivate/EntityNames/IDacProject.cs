/*
 * Extends the base contract with three checks that tell whether the object belongs to an offline,
 * a reference or an online project.
 */
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;

namespace Siemens.Welrator.Lang.Infrastructure.DACPrivate.EntityNames
{
    internal interface IDacProject : IDacEntityNameProvider
    {
        bool IsOfflineProject();

        bool IsReferenceProject();

        bool IsOnlineProject();
    }
}
