// Placeholder: [engine-discovery] (eng-disc) replaces this file with the solution's input items.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace NationalInstruments.PackageBuilder.Engine.Models
{
    public partial class Solution
    {
        public Task<IEnumerable<ISourceItem>> AddDiscoverableItemsAsync(IEnumerable<string> paths, CancellationToken token)
        {
            throw new NotImplementedException();
        }

        public IEnumerable<ISourceItem> AddUndiscoverableDirectories(IEnumerable<string> directoryPaths)
        {
            throw new NotImplementedException();
        }

        public void UpdateConnections(ISourceItem sourceItem)
        {
            throw new NotImplementedException();
        }

        public void DeleteInputItem(ISourceItem sourceItem)
        {
            throw new NotImplementedException();
        }

        public Task ReassignInputItemAsync(ISourceItem sourceItem, string path, CancellationToken token)
        {
            throw new NotImplementedException();
        }
    }
}
