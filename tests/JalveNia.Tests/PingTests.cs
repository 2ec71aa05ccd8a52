/*
 * Runs PingModel's ping against the loopback address without running its constructor. Model
 * creates the instance with FormatterServices.GetUninitializedObject, which skips constructors and
 * field initializers, and sets just the ping settings, the checked address string and the result
 * rows. One test expects a successful run to fill the counters of the matching row. The other
 * expects a run without an address or without a row to return false, while StopPingTest still
 * finishes.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Threading.Tasks;
using JalveNia.Model;
using Xunit;

namespace JalveNia.Tests
{
    public class PingTests
    {
        // PingModel's constructor reads GlobalConfig, which needs WPF; the ping run itself does not.
        private static PingModel Model(string ips, params string[] rows)
        {
            // Nothing else sets any field, so every field the ping run reads must be set below.
            var model = (PingModel)FormatterServices.GetUninitializedObject(typeof(PingModel));
            // Two packets per terminal is what the first test expects back in SendedPackage.
            model.PingNum = 2;
            model.PingTTL = 32;
            model.PingDataSize = 32;
            model.CheckedTerminalStr = ips;
            model.PingResultList = new List<PingResult>();
            foreach (var row in rows)
            {
                model.PingResultList.Add(new PingResult { TerminalName = row });
            }
            return model;
        }

        [Fact]
        public async Task StartPingTest_KeepsTheFiguresOfEachTerminal()
        {
            var model = Model("127.0.0.1", "127.0.0.1_00-00-00-00-00-00");

            Assert.True(await model.StartPingTest());

            var row = model.PingResultList[0];
            Assert.Equal(2u, row.SendedPackage);
            Assert.Equal(0u, row.LostPackage);
            Assert.Equal(0u, row.LostPackagePercent);
        }

        [Fact]
        public async Task StartPingTest_WithoutAddressOrRowFailsAndCanStillBeStopped()
        {
            foreach (var model in new[] { Model(""), Model("127.0.0.1") })
            {
                Assert.False(await model.StartPingTest());
                var stop = model.StopPingTest();
                // Racing the stop against a 5-second delay fails the test when stopping hangs,
                // instead of blocking the run.
                Assert.Same(stop, await Task.WhenAny(stop, Task.Delay(5000)));
            }
        }
    }
}
