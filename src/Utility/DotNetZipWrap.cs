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
				List<string> list = new List<string>();
				foreach (string item3 in target_list)
				{
					string extension = Path.GetExtension(item3);
					if (extension.Length < 0)
					{
						continue;
					}
					if (extension.Length == 0)
					{
						string text = item3.Replace(root_path + Path.DirectorySeparatorChar, "");
						zipFile.AddDirectoryByName(text);
						zipFile.AddDirectory(item3, text);
					}
					else
					{
						string item = Path.Combine(root_path, item3);
						if (File.Exists(item))
						{
							list.Add(item);
						}
					}
				}
				if (0 < list.Count)
				{
					zipFile.AddFiles(list, string.Empty);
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
					foreach (ZipEntry item in zipFile)
					{
						try
						{
							string path = Path.Combine(root_path, item.FileName);
							if (File.Exists(path))
							{
								File.Delete(path);
							}
							item.Extract(root_path);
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
				foreach (ZipEntry item in zipFile)
				{
					try
					{
						string text = item.FileName.Replace('/', '\\');
						string text2 = Path.Combine(root_path, target_file);
						string text3 = Path.Combine(root_path, text);
						if (!(text3 == text2))
						{
							continue;
						}
						if (File.Exists(text3))
						{
							File.Delete(text3);
						}
						item.Extract(root_path);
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
