/*
 * Represents one item that a make run compiles. The item is either backed by a core object
 * carrying make data, or known only by a generator id and a name until its generator creates the
 * object. Each make step asks the context for the item's generator and lets it act first. When the
 * item has make data, the step then falls back to the context's block interface or body build.
 * BuildInterface creates a missing core object, so the later steps see it only after that call.
 * Items are equal when they share a core object, or when they share generator, name and
 * library-element flag.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Build.DOLExternal;
using Siemens.Welrator.Lang.Model.Structures;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text;

namespace Siemens.Welrator.Lang.Make.DOL
{
  public class Compilable
  {
    #region members

    private readonly string m_Name;
    private readonly CompilableGenerator m_GeneratorId;
    /// <summary>
    /// Not readonly because BuildInterface fills both in for items built without a core object.
    /// </summary>
    private ICoreObject m_CoreObject;
    private IMakeData m_MakeData;

    #endregion

    #region ctor

    public CompilableGenerator GeneratorId => m_GeneratorId;
    public string Name => m_Name;
    public ICoreObject CoreObject => m_CoreObject;
    /// <summary>
    /// Items from the name-based constructor become IECPL objects only after BuildInterface finds
    /// make data on the created object.
    /// </summary>
    public bool IsIecplObject => m_MakeData != null;

    public IIECPLObject GetIECPLObject()
    {
      return m_CoreObject.GetIECPLObject();
    }
    
    public Compilable GeneratedBy { get; set; }

    /// <summary>
    /// GetMakeData validates here because a constructor initializer cannot run statements before
    /// chaining.
    /// </summary>
    public Compilable(ICoreObject coreObject)
      : this(GetMakeData(coreObject))
    {
    }

    private static IMakeData GetMakeData(ICoreObject coreObject)
    {
      if (coreObject == null)
      {
        throw new ArgumentNullException(nameof(coreObject));
      }

      IMakeData makeData = coreObject.TryGetAttributeSet<IMakeData>();
      if (makeData == null)
      {
        throw new ArgumentException(coreObject.GetName() + ": must be of type FullName");
      }

      return makeData;
    }

    public Compilable(IMakeData makeData)
    {
      if (makeData == null)
      {
        throw new ArgumentNullException(nameof(makeData));
      }

      m_CoreObject = makeData.CoreObject;
      m_Name = m_CoreObject.GetName();
      m_MakeData = makeData;
      // A null ResponsibleClient is parsed as an empty string instead of being passed on as null.
      m_GeneratorId = CompilableUtils.ParseGenerator(m_MakeData.ResponsibleClient ?? string.Empty);
    }

    public Compilable(
      CompilableGenerator generatorId,
      string name,
      ICoreObject coreObject = null)
    {
      if (name == null)
      {
        throw new ArgumentNullException(nameof(name));
      }
      m_GeneratorId = generatorId;
      m_Name = name;
      m_CoreObject = coreObject;
    }

    #endregion

    #region Methods

    /// <summary>
    /// Make data wins, and the context is then never checked, so null is accepted in that case.
    /// Without make data the generator decides, and with no generator the level is Idle.
    /// </summary>
    public MakeLevel GetMakeLevel(IMakeContext context)
    {
      if (m_MakeData != null)
      {
        return m_MakeData.Level;
      }

      if (context == null)
      {
        throw new ArgumentNullException(nameof(context));
      }

      var generator = GetGenerator(context);
      if (generator != null)
      {
        return generator.GetMakeLevel(this);
      }

      return MakeLevel.Idle;
    }

    public IEnumerable<Compilable> GetAdditionalDependents(IMakeContext context)
    {
      if (context == null)
      {
        throw new ArgumentNullException(nameof(context));
      }
      var generator = GetGenerator(context);
      // A missing generator yields an empty sequence, so callers can enumerate without a null
      // check.
      return generator?.GetDependent(this) ?? Enumerable.Empty<Compilable>();
    }

    public IEnumerable<Compilable> GetGenerated(IMakeContext context)
    {
      if (context == null)
      {
        throw new ArgumentNullException(nameof(context));
      }
      var generator = GetGenerator(context);
      return generator?.GetGenerated(this) ?? Enumerable.Empty<Compilable>();
    }

    public bool BuildInterface(IMakeContext context)
    {
      if (context == null)
      {
        throw new ArgumentNullException(nameof(context));
      }
      var generator = GetGenerator(context);
      if (generator != null)
      {
        // Creation happens only on the first call; later calls reuse the stored object.
        if (m_CoreObject == null)
        {
          m_CoreObject = generator.CreateCompilable(this);
          if (m_CoreObject == null)
          {
            throw new NotSupportedException();
          }
          m_MakeData = m_CoreObject.TryGetAttributeSet<IMakeData>();
          // The created object may lack make data. When it has some, this item's generator id is
          // recorded as its responsible client, which the make-data constructor later parses.
          if (m_MakeData != null)
          {
            m_MakeData.ResponsibleClient = CompilableUtils.AsString(GeneratorId);
          }
          ((MakeContext)context).SetCurrentItem(m_CoreObject.GetIECPLObject());
        }
        generator.GenerateInterface(this);
      }
      // Without make data the context has nothing to build, so the step counts as successful.
      if (m_MakeData == null)
      {
        return true;
      }
      // The cast throws InvalidCastException for any IMakeContext that is not a MakeContext.
      return ((MakeContext)context).BuildBlockInterface(m_CoreObject);
    }

    public void CheckAndAdapt(IMakeContext context)
    {
      if (context == null)
      {
        throw new ArgumentNullException(nameof(context));
      }
      if (!IsIecplObject)
      {
        return;
      }
      ((MakeContext)context).CheckAndAdaptBodyIdents(m_CoreObject);
    }

    public bool BuildBody(IMakeContext context)
    {
      if (context == null)
      {
        throw new ArgumentNullException(nameof(context));
      }
      var generator = GetGenerator(context);
      // A generator answer of true or false is returned as is. If there is no generator, or it
      // gives no bool, the code falls back to the context build below.
      if (generator?.GenerateBody(this) is bool result)
      {
        return result;
      }
      // An item without make data and without a generator answer reports false.
      return IsIecplObject && ((MakeContext)context).BuildBlockBody(m_CoreObject);
    }

    private ICompilableGenerator GetGenerator(IMakeContext context)
    {
      // Returning before the cast means items without a generator never require a MakeContext.
      if (GeneratorId == CompilableGenerator.None)
      {
        return null;
      }
      return ((MakeContext)context).GetGenerator(GeneratorId);
    }

    #endregion

    #region Equals and GetHashCode implementation
    [ExcludeFromCodeCoverage]
    public override string ToString()
    {
      // Output is "MI=" plus the name, then an optional bracketed generator, braced core object id
      // and "=" level, in that order.
      StringBuilder builder = new StringBuilder("MI=");
      builder.Append(m_Name);
      if (m_GeneratorId != CompilableGenerator.None)
      {
        builder.Append(" [");
        builder.Append(CompilableUtils.AsString(m_GeneratorId));
        builder.Append("]");
      }

      if (m_CoreObject != null)
      {
        builder.Append(" {");
        builder.Append(m_CoreObject.Id);
        builder.Append("}");
      }

      if (m_MakeData != null)
      {
        builder.Append("=");
        builder.Append(m_MakeData.Level);
      }

      return builder.ToString();
    }

    public bool Equals(Compilable other)
    {
      if (other == null)
      {
        return false;
      }
      if (ReferenceEquals(this, other))
      {
        return true;
      }
      // Sharing the same core object makes two items equal even if their names or generators
      // differ.
      if (m_CoreObject != null && m_CoreObject == other.CoreObject)
      {
        return true;
      }
      if ((m_GeneratorId == other.GeneratorId)
          && (m_Name == other.Name)
          && (m_CoreObject?.IsLibElement() == other.CoreObject?.IsLibElement()))
      {
        return true;
      }
      return false;
    }

    public override bool Equals(object obj)
    {
      return Equals(obj as Compilable);
    }

    public override int GetHashCode()
    {
      int hashCode = m_GeneratorId.GetHashCode();
      // Combines generator, name and library flag with the multiplier 397; items without a core
      // object contribute 0 for the flag.
      hashCode = (hashCode * 397) ^ m_Name.GetHashCode();
      hashCode = (hashCode * 397) ^ (m_CoreObject != null ? m_CoreObject.IsLibElement().GetHashCode() : 0);
      return hashCode;
    }
    #endregion
  }
}
