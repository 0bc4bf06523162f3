namespace Siemens.Welrator.Safety.Common.OfflineDataBasedUploadRegeneration
{/// <summary>
 /// A Regeneration algorithm using the data stored by us.
 /// </summary>
    internal interface ICoverRegenerator
    {/// <summary>
     /// Tries to regenerate the offline data based on the shadow data.
     /// </summary>
     /// <returns>true if the regeneration succeeded</returns>
        bool Regenerate();
    }
}
