/*
 * Tracks modify collisions per line and the lines they affect, each held beside an "Old" list.
 * UpdateCollisions takes a fresh ModifyCollision array. Afterwards, collisions and affected lines
 * can be removed one at a time, and collisions can also be removed all at once.
 */
using Siemens.Welrator.Lang.VatService.OnlineServices;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLToolset;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;


namespace Siemens.Welrator.PlcLanguages.VatService.Businesslogic
{
    internal interface IVatCollisionHandlerInternal
    {
        VatCollisionCollection Collisions { get; }

        Dictionary<IVarLineInternal, ModifyCollision> CollisionsDictionary { get; }
        IList<IVarLineInternal> CollisionsOld { get; }

        bool HasCollisions { get; }

        IList<IVarLineInternal> AffectedLines { get; }
        /// <summary>
        /// An array typed as the public IVarLine, while AffectedLines holds IVarLineInternal items.
        /// </summary>
        IVarLine[] AffectedLinesArray { get; }
        IList<IVarLineInternal> AffectedLinesOld { get; }
        bool HasAffectedLines { get; }

        void RemoveCollision(IVarLineInternal line);
        void RemoveCollisions();

        void AddAffectedLine(IVarLineInternal line);
        void DeleteAffectedLinesOld();
        void RemoveAffectedLine(IVarLineInternal line);
        void UpdateAffectedLines();

        void UpdateCollisions(ModifyCollision[] modifyCollisions);
    }
}
