using System;
using System.Collections.Generic;
using PB = Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.Core.Storage
{
    /// <summary>
    /// Helper methods for error handling.
    /// </summary>
    internal static class ErrorHandlingHelpers
    {
        /// <summary>
        /// Enumerates all data view paths of a set of MemberIds.
        /// </summary>
        /// <param name="decl">The declaration.</param>
        /// <param name="idPaths">The MemberId of the root array elements.</param>
        /// <returns>All paths of the array elements.</returns>
        public static IEnumerable<string> EnumerateDataViewPaths(this IDeclaration decl, string[] idPaths)
        {
            // A null id list yields a single empty path, which stands for the declaration root and
            // is not the same as yielding nothing.
            if (idPaths == null)
            {
                yield return string.Empty;
            }
            else
            {
                // The view includes arrays, user types, system types and external types so that a
                // member id found anywhere in the declaration can be resolved.
                var root = decl.CreateStructuralView(
                    PB.ViewElements.Declarations | PB.ViewElements.Initial | PB.ViewElements.Visible | PB.ViewElements.System | PB.ViewElements.Array | PB.ViewElements.Udt | PB.ViewElements.Sldt | PB.ViewElements.ExternalType);
                foreach (var id in idPaths)
                {
                    var member = root.Find(new PB.MemberID(id));
                    if (member == null)
                    {
                        // An unknown id throws; because this is an iterator, the throw happens
                        // while enumerating, not when the method is called.
                        throw new BlockInterfaceException("Member with Id " + id + " not found in declaration " + decl.Name);
                    }

                    var enumerator = new Common.ArrayElementEnumerator(member);
                    foreach (var elementpath in enumerator.AllPaths())
                    {
                        yield return elementpath;
                    }
                }
            }
        }

        /// <summary>
        /// Get the message for the external value error.
        /// </summary>
        /// <param name="externalRootPart">The external root part.</param>
        /// <param name="memberId">The member identifier.</param>
        /// <returns>The message for the external value error, if it exists.</returns>
        public static PB.ICompileMessage GetExternalValueError(this IXmlPartRoot externalRootPart, PB.MemberID memberId)
        {
            // Live declaration data is used only for current-version externals; otherwise the
            // errors stored in the part are read.
            if (ExternalsManagerUtilities.IsCurrentVersion(externalRootPart))
            {
                var decl = externalRootPart.Declaration;
                if (decl.IsAlive)
                {
                    if (decl.IsInstanceDB)
                    {
                        // An instance data block keeps its errors in the source block's
                        // declaration, so the lookup is redirected there.
                        decl = decl.GetSourceDeclaration();
                    }

                    return decl.HasErrorStore ? decl.ErrorStore.GetError(memberId, PB.MemberProperty.DefaultValue) : null;
                }
            }

            // This point is also reached when the declaration is not alive.
            var rootXmlPart = StorageInOut.ReadMessages(externalRootPart, PB.MemberProperty.DefaultValue);
            if (rootXmlPart == null)
            {
                return null;
            }

            var errorKey = new ErrorKey(PB.MemberProperty.DefaultValue, memberId);
            // Looks the key up first so that a missing entry returns null instead of throwing
            // KeyNotFoundException.
            return rootXmlPart.ContainsKey(errorKey) ? rootXmlPart[errorKey] : null;
        }

        /// <summary>
        /// Get external value errors.
        /// </summary>
        /// <param name="externalRootPart">The external root part.</param>
        /// <returns>The external value errors.</returns>
        public static ICollection<KeyValuePair<ErrorKey, PB.ICompileMessage>> GetExternalValueErrors(this IXmlPartRoot externalRootPart)
        {
            if (ExternalsManagerUtilities.IsCurrentVersion(externalRootPart))
            {
                var decl = externalRootPart.Declaration;
                if (decl.IsAlive)
                {
                    if (decl.IsInstanceDB)
                    {
                        decl = decl.GetSourceDeclaration();
                    }

                    // Returns null, not an empty collection, when there is no error store; callers
                    // must handle null.
                    return decl.HasErrorStore ? decl.ErrorStore.GetValueErrors() : null;
                }
            }

            return StorageInOut.ReadMessages(externalRootPart, PB.MemberProperty.DefaultValue);
        }

        /// <summary>
        /// Gets the outer external root part and the member Id for a given member.
        /// </summary>
        /// <remarks>
        /// The memberId of the given member of the target declaration is given by <paramref name="member"/>.
        ///
        /// Goal:
        /// Get an error that is related to the external root part <paramref name="member"/> that is stored
        /// in the DefaultValue errors of the method <see cref="GetExternalValueErrors(IXmlPartRoot)"/>.
        ///
        /// To get the errors the XmlPartRoot is needed and a memberId that is relative to the XmlPartRoot.
        ///
        /// <code>
        /// public static _udt_test_v1
        /// [Constant]
        ///     Struct.inner = 0,
        ///     Struct.outer = 1.0e+300;
        /// var
        ///     Data1 : _extUdt;
        /// var
        ///     inst2 : MilliSec;
        /// var
        ///     Data2 : _extUdt;
        /// </code>
        ///
        /// variables Data1: structRelativeId=2, memberId=4
        /// variables Data2: structRelativeId=2.3, memberId=5.3.
        /// </remarks>
        /// <param name="member">The member.</param>
        /// <param name="relativeMemberId">The position of given <paramref name="member"/> relative to the returned xml part root.</param>
        /// <returns>The xmlpartroot of the external root part.</returns>
        public static IXmlPartRoot GetOuterExternalRoot(this PB.IMember member, out PB.MemberID relativeMemberId)
        {
            // Set before any early return, so an instance data block gets back the member's own
            // id.
            relativeMemberId = member.MemberID;
            var decl = member.GetDeclaration();

            if (decl.IsInstanceDB)
            {
                // For an instance data block the declaration's root part is returned, with the
                // member id left unchanged.
                return decl.RootPart;
            }

            PB.IMemberContainer outerExternalMember = null;
            PB.IMember check = member;
            // Walks all the way up without stopping, so the outermost external type ancestor wins
            // (this can be the member itself).
            while (check != null)
            {
                if (check.TypeData.IsExternalType)
                {
                    outerExternalMember = check;
                }

                check = check.Parent as PB.IMember;
            }

            if (outerExternalMember == null)
            {
                // Null means no external type encloses the member; relativeMemberId then still
                // holds the member's own id.
                return null;
            }

            // Makes the id relative to the outer external member, for example 5.3 becomes 2.3 as
            // in the remarks.
            PB.MemberIdUtilities.GetRelativeMemberIDTo(member.MemberID, outerExternalMember.MemberID, out relativeMemberId);
            var line = ((Siemens.Welrator.Lang.BlockInterface.MemberAccess.Member)outerExternalMember).GetLine();
            return line.ChildrenPart as IXmlPartRoot;
        }
    }
}
