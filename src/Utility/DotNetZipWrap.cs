/*
 * Wraps the DotNetZip library to build and unpack password-protected archives. ArchiveWithPassword
 * writes a new AES-256 encrypted archive from files and folders under a root folder.
 * ExtractWithPassword unpacks every entry into a folder, while ExtractFileWithPassword unpacks
 * only the entry that matches one relative path. Before each entry is extracted, an existing file
 * at its destination is deleted, and entry failures are written to the console.
 */
using Ionic.Zip;
using Ionic.Zlib;
using Melvivex;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Utility
{
	public class DotNetZipWrap
	{
		/// <summary>
		/// Returns false on any exception, after disposing the archive. An existing archive at
		/// archive_file_path is deleted first, so a failure can leave no archive at all.
		/// </summary>
		public static bool ArchiveWithPassword(string archive_file_path, string root_path, List<string> target_list, string password)
		{
			ZipFile zipFile = null;
			try
			{
				if (File.Exists(archive_file_path))
				{
					File.Delete(archive_file_path);
				}
				zipFile = new ZipFile(Encoding.UTF8);
				zipFile.CompressionLevel = CompressionLevel.BestCompression;
				zipFile.UseZip64WhenSaving = Zip64Option.AsNecessary;
				zipFile.Password = password;
				zipFile.Encryption = EncryptionAlgorithm.WinZipAes256;
				List<string> filePaths = new List<string>();
				foreach (string target in target_list)
				{
					string extension = Path.GetExtension(target);
					if (extension.Length < 0)
					{
						continue;
					}
					// An entry without an extension is handled as a folder. The root_path prefix
					// is stripped to give its name in the archive, and its contents are added
					// under that name; root C:\data and target C:\data\img give img.
					if (extension.Length == 0)
					{
						string directoryName = target.Replace(root_path + Path.DirectorySeparatorChar, "");
						zipFile.AddDirectoryByName(directoryName);
						zipFile.AddDirectory(target, directoryName);
					}
					else
					{
						string filePath = Path.Combine(root_path, target);
						if (File.Exists(filePath))
						{
							filePaths.Add(filePath);
						}
					}
				}
				if (0 < filePaths.Count)
				{
					// Files are added at the archive root, so their source subfolders are not
					// kept.
					zipFile.AddFiles(filePaths, string.Empty);
				}
				zipFile.Save(archive_file_path);
			}
			catch (Exception ex)
			{
				Console.WriteLine(ex.Message);
				return false;
			}
			finally
			{
				if (zipFile != null)
				{
					zipFile.Dispose();
				}
			}
			return true;
		}

		/// <summary>
		/// Returns true only when the archive opens and every entry extracts. A failing entry sets
		/// the result to false but extraction goes on; an error opening the archive is logged and
		/// gives false.
		/// </summary>
		public static bool ExtractWithPassword(string archive_file_path, string root_path, string password)
		{
			// Any entry that fails to extract makes the result false.
			bool result = true;
			try
			{
				using (ZipFile zipFile = ZipFile.Read(archive_file_path))
				{
					if (!string.IsNullOrEmpty(password))
					{
						zipFile.Password = password;
					}
					zipFile.ExtractExistingFile = ExtractExistingFileAction.OverwriteSilently;
					foreach (ZipEntry entry in zipFile)
					{
						try
						{
							string path = Path.Combine(root_path, entry.FileName);
							if (File.Exists(path))
							{
								File.Delete(path);
							}
							entry.Extract(root_path);
						}
						catch (Exception ex)
						{
							Console.WriteLine(ex.Message);
							result = false;
						}
					}
				}
				return result;
			}
			catch (Exception exception)
			{
				Program.ExceptionLogDummy("ExtractUserEnvironment", exception, "");
			}
			return false;
		}

		/// <summary>
		/// Returns true as soon as the matching entry is extracted; no match, or a failing match,
		/// gives false. Entry names use '/', so they are changed to '\' before the comparison, and
		/// "sub/a.txt" matches target_file "sub\a.txt". Exceptions from opening the archive are not
		/// caught here.
		/// </summary>
		public static bool ExtractFileWithPassword(string archive_file_path, string root_path, string target_file, string password)
		{
			bool result = false;
			using (ZipFile zipFile = ZipFile.Read(archive_file_path))
			{
				if (!string.IsNullOrEmpty(password))
				{
					zipFile.Password = password;
				}
				zipFile.ExtractExistingFile = ExtractExistingFileAction.OverwriteSilently;
				foreach (ZipEntry entry in zipFile)
				{
					try
					{
						string entryName = entry.FileName.Replace('/', '\\');
						string targetPath = Path.Combine(root_path, target_file);
						string entryPath = Path.Combine(root_path, entryName);
						if (!(entryPath == targetPath))
						{
							continue;
						}
						if (File.Exists(entryPath))
						{
							File.Delete(entryPath);
						}
						entry.Extract(root_path);
						return true;
					}
					catch (Exception ex)
					{
						Console.WriteLine(ex.Message);
						result = false;
					}
				}
				return result;
			}
		}
	}
}
