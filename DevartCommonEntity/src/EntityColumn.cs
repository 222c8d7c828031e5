/*
 * Describes one column of an entity, with key, identity, computed and default-value settings, and
 * passes itself to column visitors so they can handle it as an entity column.
 */
using System.Data.Entity.Core.Common;
using System.Data.Common;
using Devart.Common;

namespace Devart.Common.Entity
{
  internal class EntityColumn : ColumnBase
  {
    public EntityColumn(string name, EntityInfo owner)
      : base(name, (TypeInfo)owner)
    {
    }

    public bool IsPrimaryKey { get; set; }
    public bool IsIdentity { get; set; }
    public bool IsComputed { get; set; }
    public string DefaultValue { get; set; }
    public bool IsExpression
    {
      get
      {
        return IsIdentity || IsComputed;
      }
    }

    /// <summary>
    /// Hides the base property with the narrower type; the cast holds because the constructor hands
    /// the base an EntityInfo owner.
    /// </summary>
    public new EntityInfo Instance
    {
      get
      {
        return (EntityInfo)base.Instance;
      }
    }

    /// <summary>
    /// Double dispatch: the visitor receives this column typed as EntityColumn.
    /// </summary>
    public override void Accept(ColumnVisitor visitor)
    {
      visitor.c(this);
    }

    public override V Accept<V>(ColumnResultVisitor<V> visitor)
    {
      return visitor.b(this);
    }
  }
}
