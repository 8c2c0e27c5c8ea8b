/*
 * Checks the storage and guide calls the game makes: a device from the selector opens a container
 * whose folder keeps a file between two openings, under the folder named by PLATYPUS_SAVE_DIR, and
 * ShowMarketplace leaves IsTrialMode true.
 */
using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Storage;
using Xunit;

namespace Platypus.Tests
{
    public class StubsAndNamesTests
    {
        // The device as FindStorageDevice gets it: the selector's callback, then EndShowStorageDeviceSelector.
        static StorageDevice SelectDevice()
        {
            StorageDevice device = null;
            // Returns null unless the callback has run before BeginShowStorageDeviceSelector
            // returns.
            Guide.BeginShowStorageDeviceSelector(result => device = Guide.EndShowStorageDeviceSelector(result), null);
            return device;
        }

        [Fact]
        public void StorageContainerKeepsAFileBetweenTwoSessions()
        {
            string dir = Path.Combine(Path.GetTempPath(), "platypus-" + Guid.NewGuid());
            // A fresh temporary folder for each run, removed with its contents afterwards.
            Environment.SetEnvironmentVariable("PLATYPUS_SAVE_DIR", dir);
            try
            {
                StorageContainer container = SelectDevice().OpenContainer("Platypus");
                File.WriteAllText(Path.Combine(container.Path, "config"), "7");
                container.Dispose();

                container = SelectDevice().OpenContainer("Platypus");
                Assert.Equal("7", File.ReadAllText(Path.Combine(container.Path, "config")));
                container.Dispose();
            }
            finally
            {
                Environment.SetEnvironmentVariable("PLATYPUS_SAVE_DIR", null);
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void PurchaseDoesNotLeaveTrialMode()
        {
            Guide.ShowMarketplace(PlayerIndex.One);
            Assert.True(Guide.IsTrialMode);
        }
    }
}
