// Placeholder: [engine-discovery] (eng-disc) replaces this file with the builder's discovery.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using NationalInstruments.PackageBuilder.Engine.Models;

namespace NationalInstruments.PackageBuilder.Engine
{
    public partial class Builder
    {
        public Task DiscoverInputItemsAsync(IEnumerable<ISourceItem> sourceItems, IObservableSet<ISourceItem> solutionSourceItems, CancellationToken token)
        {
            throw new NotImplementedException();
        }
    }
}
