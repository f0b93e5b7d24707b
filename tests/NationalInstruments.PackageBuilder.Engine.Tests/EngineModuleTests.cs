/*
 * Checks that the engine module alone registers keyed feed factories and the package relationship
 * factory, each building its object from the arguments given. Every test builds and disposes its
 * own container without plug-in modules.
 */
using System;
using Autofac;
using Autofac.Features.Indexed;
using NationalInstruments.PackageBuilder.Engine;
using NationalInstruments.PackageBuilder.Engine.Models;
using Xunit;

namespace NationalInstruments.PackageBuilder.Engine.Tests
{
    public class EngineModuleTests
    {
        /// <summary>
        /// Only the engine module is registered, so nothing here depends on plug-ins.
        /// </summary>
        private static IContainer BuildContainer()
        {
            var builder = new ContainerBuilder();
            builder.RegisterModule<EngineModule>();
            return builder.Build();
        }

        [Fact]
        public void FeedFactoryCreatesTheFeedOfTheRequestedInterfaceByName()
        {
            using (var container = BuildContainer())
            {
                var feedFactory = container.Resolve<IIndex<Type, Func<string, ISolution, IFeed>>>();

                // Feed factories are keyed by interface type, and a null solution is enough to
                // construct a feed.
                var installer = feedFactory[typeof(IPackageInstaller)]("New Package Installer", null);
                var repository = feedFactory[typeof(ILocalFeed)]("New Local Repository", null);

                Assert.IsType<PackageInstaller>(installer);
                Assert.Equal("New Package Installer", installer.Name);
                Assert.IsType<LocalFeed>(repository);
                Assert.Equal("New Local Repository", repository.Name);
            }
        }

        [Fact]
        public void PackageRelationshipFactoryCreatesTheRelationship()
        {
            using (var container = BuildContainer())
            {
                // The delegate's arguments are the package name, the constraint and the version,
                // in that order.
                var relationship = container.Resolve<PackageRelationship.Factory>()("other", Constraint.Exact, "1.0");

                Assert.Equal("other", relationship.PackageName);
                Assert.Equal(Constraint.Exact, relationship.Constraint);
                Assert.Equal("1.0", relationship.Version);
            }
        }
    }
}
