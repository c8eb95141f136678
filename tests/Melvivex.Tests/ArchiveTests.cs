using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using Utility;
using Xunit;

namespace Melvivex.Tests
{
    /// <summary>
    /// The archive helpers behind the pupil's files and the typing lessons.
    /// </summary>
    public class ArchiveTests
    {
        /// <summary>
        /// An entry that cannot be written (a folder stands in its place) fails the extraction.
        /// </summary>
        [Fact]
        public void ExtractFailsWhenAnEntryCannotBeWritten()
        {
            string archive = Path.Combine(TestFiles.NewFolder(), "a.zip");
            using (ZipArchive zip = new ZipArchive(File.Create(archive), ZipArchiveMode.Create))
            using (StreamWriter writer = new StreamWriter(zip.CreateEntry("a.sb2").Open()))
            {
                writer.Write("project");
            }
            string output = TestFiles.NewFolder();
            Directory.CreateDirectory(Path.Combine(output, "a.sb2"));

            Assert.ThrowsAny<Exception>(() => ZipFileWrapper.Extract(output, archive));
        }

        /// <summary>
        /// A password archive extracted with the wrong password is no success.
        /// </summary>
        [Fact]
        public void PasswordArchiveWithTheWrongPasswordIsNotExtracted()
        {
            string folder = TestFiles.NewFolder();
            string file = Path.Combine(folder, "a.sb2");
            File.WriteAllText(file, "project");
            string archive = Path.Combine(TestFiles.NewFolder(), "a.zip");
            Assert.True(DotNetZipWrap.ArchiveWithPassword(archive, folder, new List<string> { file }, "secret"));

            Assert.False(DotNetZipWrap.ExtractWithPassword(archive, TestFiles.NewFolder(), "wrong"));
            Assert.True(DotNetZipWrap.ExtractWithPassword(archive, TestFiles.NewFolder(), "secret"));
        }
    }
}
