using Devart.Common;
using Devart.Common.Entity;
using Xunit;

namespace CloudDrive.Tests.Devart
{
    public class EntityColumnTests
    {
        sealed class Visitor : ColumnVisitor
        {
            public ColumnBase Visited;
            public override void c(ColumnBase column) { Visited = column; }
        }

        sealed class NameVisitor : ColumnResultVisitor<string>
        {
            public override string b(ColumnBase column) { return "entity " + column.Name; }
        }

        [Fact]
        public void ColumnReportsItsFlagsAndDispatchesToItsVisitors()
        {
            var owner = new EntityInfo();
            var column = new EntityColumn("Id", owner);
            Assert.Same(owner, column.Instance);
            Assert.False(column.IsExpression);
            column.IsIdentity = true;
            Assert.True(column.IsExpression);
            column.IsIdentity = false;
            column.IsComputed = true;
            Assert.True(column.IsExpression);

            var visitor = new Visitor();
            column.Accept(visitor);
            Assert.Same(column, visitor.Visited);
            Assert.Equal("entity Id", column.Accept(new NameVisitor()));
        }
    }
}
