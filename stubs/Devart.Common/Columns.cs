// Stand-in for the ORM library Devart.Common (commercial, not served): the column, type and visitor
// bases that its entity metadata builds on, with only the members EntityColumn calls.
namespace Devart.Common
{
    /// <summary>The metadata of a type that owns columns.</summary>
    public class TypeInfo
    {
    }

    /// <summary>The metadata of an entity type.</summary>
    public class EntityInfo : TypeInfo
    {
    }

    /// <summary>A column of a type; its visitors tell the column kinds apart by Accept.</summary>
    public abstract class ColumnBase
    {
        protected ColumnBase(string name, TypeInfo instance)
        {
            Name = name;
            Instance = instance;
        }

        public string Name { get; }

        /// <summary>The type that owns the column.</summary>
        public TypeInfo Instance { get; }

        public abstract void Accept(ColumnVisitor visitor);

        public abstract V Accept<V>(ColumnResultVisitor<V> visitor);
    }

    public abstract class ColumnVisitor
    {
        /// <summary>Visits an entity column.</summary>
        public abstract void c(ColumnBase column);
    }

    public abstract class ColumnResultVisitor<V>
    {
        /// <summary>Visits an entity column and gives a result.</summary>
        public abstract V b(ColumnBase column);
    }
}
