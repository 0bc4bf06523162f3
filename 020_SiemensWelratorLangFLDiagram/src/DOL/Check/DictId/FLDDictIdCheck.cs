using System;
using System.Collections.Generic;
using System.Linq;

using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPublic.Interfaces;
using Siemens.Welrator.Lang.FLDiagram.DOL.XRefCheck.Base;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.TIA.Framework.Base;
using Siemens.Welrator.PlcLanguages.BlockLogicPLInterface.TIA.PLInterface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Check.DictId
{
  /// <summary>
  /// FLD Net specific Cross reference check called direktly from cross reference framework described in PLAT-60255 and as a sub check from 
  /// the XRefElementCommentCheck.
  /// 
  /// Cross reference check specific for FLD that ensures that a id used for a wire comment is used only once.
  ///         
  /// If multiple IDs are used for wires the IDs after the first have to be translated to produce a consistent element comment 
  /// dictionary and usage of IDs with these communication specialization.
  /// 
  /// If wire has a not existing comment id the comment id is set to 0.
  /// </summary>
  /// <see cref="FLDDictIdCheckAdapter"/>
  /// <remarks>DevStudio Migration 2017.08.01 Plat-59975 Migration nach dem DictId - Model </remarks>
  /// STEP 8 : XRefCheck for Dict Ids
  internal class FLDDictIdCheck
  {
    #region Fields

    private readonly IFLDNet m_Net;

    private readonly ICompileUnit m_CompileUnit;

    // Normally all >convertable error< should be repaired, thus should this flag set to true.
    // Hint: This is not true for the old conversion run from DOL to DMO. In this case the mapping of number to element comments must be stablished and therefore the
    // overwriting or the modification of the real repair must be kept.
    private readonly bool m_Repair;

    // A list of all uid where an error was detected.
    private IList<int> m_UIdsWithError;

    // A list of compiler unit internal ids of element comments already used.
    private IList<int> m_AlreadyUseCommentIds;

    #endregion Fields

    #region ctor

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="net">The net we check</param>
    /// <param name="compileUnit">The current compile unit</param>
    /// <param name="repair">If set to true the id wil be repaired if broken link found</param>  
    public FLDDictIdCheck(IFLDNet net, ICompileUnit compileUnit, bool repair)
    {
      if(net == null)
      {
        throw new ArgumentNullException("net");
      }

      if(compileUnit == null)
      {
        throw new ArgumentNullException("compileUnit");
      }

      this.m_Net = net;
      this.m_CompileUnit = compileUnit;

      this.m_Repair = repair;
    }

    #endregion ctor

    #region Properties

    /// <summary>
    /// The compile unit (to call dictionary checks)
    /// </summary>
    private ICompileUnit CompileUnit
    {
      get
      {
        return this.m_CompileUnit;
      }
    }

    /// <summary>
     /// true if repair should be done
     /// </summary>
     /// <remarks>ParmGen documentation</remarks>
    private bool Repair
    {
      get { return this.m_Repair; }
    }

    #endregion Properties

    #region Privates: Tool routines

    // Tool routine
    private Boolean RepairCommentId(int oldCommentId, out int newCommentId)
    {
      newCommentId = oldCommentId;
      // Zero is never repaired, because it means "no comment". Only ids that are non-zero and
      // missing from the dictionary get a fresh empty entry.
      if(Repair && (oldCommentId != 0) && !this.CompileUnit.IsElementCommentDictionaryIdValid(oldCommentId))
      {
        newCommentId = this.CompileUnit.AddElementComment(String.Empty);
        return true;
      }
      return false;
    }

    // Tool routines
    private bool IsCommentIdInvalid(int commentIdToCheck)
    {
      // Zero counts as valid here, so only a real but unknown id is flagged.
      return commentIdToCheck != 0 && !this.CompileUnit.IsElementCommentDictionaryIdValid(commentIdToCheck);
    }

    #endregion Privates: Tool routines

    #region Privates: Check of compile unit

    // Checks parts (they can have a comment id).
    private void CheckParts()
    {
      // Only parts with a non-zero id are visited, because zero means the part has no comment and
      // is never reported or repaired.
      foreach(var part in this.m_Net.Parts.Values.Where(a => a.CommentId != 0))
      {
        // Kept in a local so that after a duplicate is copied, the later checks look at the new id
        // and not the shared one.
        int commentId = part.CommentId;

        // Check element comment usage
        if(this.m_AlreadyUseCommentIds.Contains(commentId))
        {
          // Jump element does do no longer support multiplicities (Must be repaired).
          this.m_UIdsWithError.Add(part.UId);
          // Without repair the part is reported but keeps the shared id, so the validity and gate
          // checks below still run against that shared id.
          if(Repair)
          {
            // only CommentId used twice or more
            var commentOrig = this.CompileUnit.GetElementCommentDictionary(commentId);
            // If the shared id has no dictionary, nothing is copied. The id stays shared and the
            // validity check below then reports it as well.
            if(commentOrig != null)
            {
              // The copy gives the part its own comment with the same texts, so editing one
              // element no longer changes the other.
              var commentCopy = new Dictionary<System.Globalization.CultureInfo, string>(commentOrig);
              int newCommentId = this.CompileUnit.AddElementCommentDictionary(commentCopy);
              part.CommentId = newCommentId;
              commentId = newCommentId;
            }
          }
        }
        else
        {
          // The first element to use an id owns it, and every later user counts as the duplicate.
          this.m_AlreadyUseCommentIds.Add(commentId);
        }

        // Check Id exists in directory
        if(IsCommentIdInvalid(commentId))
        {
          // Fatal: Repair it (it cannot be a jump element! Must be repaired).
          this.m_UIdsWithError.Add(part.UId);

          // A repair yields a new, empty comment, so the old text is not brought back. The same
          // UId can appear twice in the result if it was also a duplicate.
          if(RepairCommentId(commentId, out int repairedCommentId) && (commentId != repairedCommentId))
          {
            part.CommentId = repairedCommentId;
          }
        }
        else
        {
          // Check Comments with real gates is not allowed.
          if(!part.Gate.IsFloatingCommentSupported())
          {
            // Hint: Fatal error, that can be repaired. Thus deleted.
            this.m_UIdsWithError.Add(part.UId);
            // The comment is deleted from the compile unit before the id is cleared, unless another
            // part still uses the same id; that part then becomes the owner of the id.
            if(Repair)
            {
              if(!this.m_Net.Parts.Values.Any(a => a != part && a.CommentId == commentId))
              {
                this.CompileUnit.DeleteElementComment(commentId);
              }
              else
              {
                this.m_AlreadyUseCommentIds.Remove(commentId);
              }
              part.CommentId = 0;
            }
          }
        }
      }
    }

    // Chek wires.
    private void CheckWires()
    {
      // Any wire comment is reported, whether its id is valid or not. Only the invalid ones are
      // added by the first test.
      foreach(var wire in this.m_Net.Wires.Values.Where(a => a.CommentId != 0))
      {
        var commentId = wire.CommentId;

        if(IsCommentIdInvalid(commentId))
        {
          this.m_UIdsWithError.Add(wire.UId);
        }

        if(commentId != 0)
        {
          // Only wires have to be repaired.
          if(Repair)
          {
            // The id is cleared from the wire before its dictionary entry is deleted. An invalid
            // id is also passed to the delete call.
            wire.CommentId = 0;
            this.CompileUnit.DeleteElementComment(commentId);
          }
          // This guard stops a second entry for a wire that the invalid-id test above has already
          // added.
          if(this.m_UIdsWithError.Contains(wire.UId) == false)
          {
            this.m_UIdsWithError.Add(wire.UId);
          }
        }
      }
    }

    #endregion Privates: Check of compile unit

    #region Public stuff

    /// <summary>
    /// Checks a stored net (and its compile unit) for wrong stored element comments IDEs and if repair is active thus uses new IDs to repair the inconsistencies.
    /// 
    /// WAZ3: The old model had element comment identifiers (DictIds) that did not exist in the compile unit. This check has to be deactivated when the repair was active.
    /// </summary>
    /// <returns>A list of all uid where an error was detected.</returns>
    /// STEP 8 : XRefCheck for Dict Ids
    public IList<int> CheckDictId()
    {
      // Both lists are rebuilt on each call, so a reused instance does not carry over earlier
      // errors or earlier claimed ids.
      this.m_UIdsWithError = new List<int>(0);
      this.m_AlreadyUseCommentIds = new List<int>(0);

      // Parts run first so they claim the ids first. Wires never take part in the duplicate
      // tracking.
      this.CheckParts();
      this.CheckWires();

      return this.m_UIdsWithError;
    }
    #endregion Public stuff

  }
}
