/*
 * Checks that a local feed holds a given product only once. It uses a minimal in-test product
 * whose package version and architecture are fixed and whose package name follows its Name.
 */
using NationalInstruments.PackageBuilder.Engine.Models;
using Xunit;

namespace NationalInstruments.PackageBuilder.Engine.Tests
{
    public class FeedTests
    {
        private class Product : IProduct
        {
#pragma warning disable 67
            public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
#pragma warning restore 67
            public string Name { get; set; }
            public string PackageName => Name;
            public string PackageVersion => "1.0";
            public string Architecture => "X64";
            public void RefreshErrors()
            {
            }
        }

        [Fact]
        public void FeedHoldsEachProductOnce()
        {
            var feed = new LocalFeed("Repository");
            var product = new Product { Name = "a" };

            Assert.True(feed.AddProduct(product));
            // Adding the same instance again must return false and leave the feed with a single
            // product.
            Assert.False(feed.AddProduct(product));
            Assert.Single(feed.Products);
        }
    }
}
