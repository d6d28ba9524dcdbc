using System.Collections.Generic;
using System.Linq;
using Xunit;
using Xunit.Abstractions;

// The tests share static state (Settings addresses, the Mvx container): one at a time, and the tests
// of the jobs last, since background work of their apps may still reach Settings' addresses.
[assembly: CollectionBehavior(DisableTestParallelization = true)]
[assembly: TestCollectionOrderer("TELLALIX.Mobile.Core.Tests.JobsLast", "TELLALIX.Mobile.Core.Tests")]

namespace TELLALIX.Mobile.Core.Tests
{
    public class JobsLast : ITestCollectionOrderer
    {
        public IEnumerable<ITestCollection> OrderTestCollections(IEnumerable<ITestCollection> testCollections)
        {
            return testCollections.OrderBy(c => c.DisplayName.Contains(".Jobs.")).ThenBy(c => c.DisplayName);
        }
    }
}
