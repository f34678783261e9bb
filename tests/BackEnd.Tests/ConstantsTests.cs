/*
 * Checks that GeneralConstants.UpdateDirectories places the IN, OUT and LOGS folders for dev and
 * normal mode, and that reading a folder property creates that folder on disk.
 */
using System;
using System.IO;
using MELVILIA.AIS.Constants;
using Xunit;

namespace BackEnd.Tests
{
    public class ConstantsTests
    {
        [Fact]
        public void UpdateDirectories_PlacesFoldersAndCreatesThemOnRead()
        {
            GeneralConstants.IsDevMode = true;
            GeneralConstants.UpdateDirectories();
            var devIn = Path.Combine(Path.GetTempPath(), "SolteTia", "IN");
            // The folder is deleted first, so the Directory.Exists check shows that reading
            // Folder_IN created it, not an earlier run.
            if (Directory.Exists(devIn)) Directory.Delete(devIn, true);

            Assert.Equal(devIn, GeneralConstants.Folder_IN);
            Assert.True(Directory.Exists(devIn));
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "LOGS"), GeneralConstants.Folder_LOGS);

            // Dev mode is switched back off, so tests that come later and share these statics see
            // the normal folders.
            GeneralConstants.IsDevMode = false;
            GeneralConstants.UpdateDirectories();
            Assert.Equal(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "OUT"), GeneralConstants.Folder_OUT);
        }
    }
}
