namespace Siemens.Welrator.Lang.Infrastructure.DI.BuildSystem
{
    using System;
    using Siemens.Welrator.Lang.Build.DACPrivate.Data;

    /// <summary>
    /// The make model of one software target as the persistent make model store hands it out.
    /// </summary>
    public interface IPersistentMakeModel
    {
        /// <summary>
        /// The stored model; null while none has been written for the target.
        /// </summary>
        MakeModel Read();

        Guid Write(MakeModel data);
    }
}
