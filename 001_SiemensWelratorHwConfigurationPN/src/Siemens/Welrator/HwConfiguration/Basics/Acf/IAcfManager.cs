using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.Basics.Acf
{
    /// <summary>The ACFs of one configuration object; it stands for the object towards them.</summary>
    public interface IAcfManager : IConfigObject
    {
        /// <summary>Raised once all ACFs of the object are loaded and initialised.</summary>
        event AcfsLoadedEventHandler AcfsLoaded;

        /// <summary>The ACF registered under the name, or null.</summary>
        /// <summary>The object's ACFs.</summary>
        System.Collections.IEnumerable Acfs { get; }

        /// <summary>Loads the ACFs the object's type is given that it does not have yet.</summary>
        void LoadAcfs();

        IAcf GetAcfByName(string name);

        /// <summary>Removes the ACF from the object: it takes back what it registered.</summary>
        void RemoveAcf(IAcf acf);

        /// <summary>Adds an ACF of the info to the object and initializes it; null where no ACF class has the info's name.</summary>
        IAcf AddAcf(Siemens.Welrator.HwConfiguration.Basics.Meta.IAcfInfo acfInfo);

        /// <summary>The one ACF that implements the interface, or null.</summary>
        IAcf GetSingleAcfByInterface(Type acfInterface);

        IList<IAcf> GetAcfsByInterface(Type acfInterface);
    }
}
