/*
 * Checks that a DynamicComparable subclass compares by its dynamic Value, so the relational and
 * equality operators work across int, double, decimal and string operands.
 */
using GalriVan;
using Xunit;

namespace QuoteNet.Tests
{
    public class FoundationTests
    {
        /// <summary>
        /// Minimal subclass whose Value is set once in the constructor, giving the operators a
        /// value to compare.
        /// </summary>
        private class Boxed : DynamicComparable
        {
            public Boxed(object value) { Value = value; }
            public override dynamic Value { get; set; }
        }

        [Fact]
        public void DynamicComparableComparesBoxedValuesAcrossTypes()
        {
            Assert.True(new Boxed(3) < new Boxed(4.5));
            Assert.True(new Boxed(10) >= new Boxed(10m));
            Assert.False(new Boxed(4) <= new Boxed(2.5));
            Assert.True(new Boxed(7.5m) > new Boxed(7));
            Assert.True(new Boxed(2) == new Boxed(2.0));
            Assert.True(new Boxed("abc") != new Boxed("abd"));
            Assert.False(new Boxed("abc") != new Boxed("abc"));
        }
    }
}
