using System.Collections.Generic;
using System.Collections.Specialized;
using Xunit;

namespace NationalInstruments.PackageBuilder.Editor.Tests
{
    /// <summary>
    /// The selection's shared properties, which the selection manager swaps in one step when the
    /// selection changes.
    /// </summary>
    public class PropertiesPaneTests
    {
        [Fact]
        public void SwappingTheSharedPropertiesAnnouncesOneReset()
        {
            var properties = new ReplaceableObservableCollection<string> { "Name" };
            var actions = new List<NotifyCollectionChangedAction>();
            properties.CollectionChanged += (sender, e) => actions.Add(e.Action);

            properties.ReplaceItems(new[] { "Name", "Version" });

            Assert.Equal(NotifyCollectionChangedAction.Reset, Assert.Single(actions));
            Assert.Equal(new[] { "Name", "Version" }, properties);
        }
    }
}
