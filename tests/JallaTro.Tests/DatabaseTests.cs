/*
 * Exercises the route database against a temporary file unique to each test, through xUnit's
 * IAsyncLifetime. InitializeAsync opens the file, and DisposeAsync closes the connection before
 * deleting it. The test checks that concurrent list updates change only title and order of the
 * owner's stored route and leave its stored data as it was.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Lanvatec.AppXam.Data;
using Lanvatec.AppXam.Data.Types;
using Xunit;

namespace JallaTro.Tests
{
    public class DatabaseTests : IAsyncLifetime
    {
        private readonly string _path = Path.Combine(Path.GetTempPath(), "db-" + Guid.NewGuid().ToString("N") + ".db3");
        private Database _db;

        public Task InitializeAsync()
        {
            _db = new Database(_path);
            return Task.CompletedTask;
        }

        public async Task DisposeAsync()
        {
            // Closing first releases the file so Delete can remove it.
            await _db.GetDatabase().CloseAsync();
            File.Delete(_path);
        }

        // MyRoutesManager stores whole routes, then refreshes title/order from the server list per owner.
        [Fact]
        public async Task RouteListUpdateKeepsStoredRouteAndIsPerOwner()
        {
            await _db.SaveRouteAsync(new RouteData { Id = "r1", Title = "Old", Owner = "u1", Order = 0, Data = "{\"Id\":\"r1\"}" });
            await _db.SaveRouteAsync(new RouteData { Id = "r2", Title = "Other", Owner = "u2", Order = 0, Data = "{}" });

            // Syncs (each start runs two) update at once: each update is a transaction of its own.
            var row = new RouteDataSimple { Id = "r1", Title = "Home", Owner = "u1", Order = 3 };
            // Twenty updates of three identical rows start without awaiting one another; each must
            // report 3 rows changed.
            var updates = Enumerable.Range(0, 20).Select(i => _db.UpdateRouteDataSimple(new[] { row, row, row }));
            Assert.All(await Task.WhenAll(updates), n => Assert.Equal(3, n));

            // r2 belongs to u2, so the list of u1 holds one route only.
            var list = Assert.Single(await _db.GetRouteSimpleAsync("u1"));
            Assert.Equal(("r1", "Home", 3), (list.Id, list.Title, list.Order));
            Assert.Equal("{\"Id\":\"r1\"}", (await _db.GetRouteByIdAsync("r1")).Data);
        }
    }
}
