/*
 * Static helpers for files and folders: delete a folder tree, delete or overwrite-copy a single
 * file, and copy a folder tree.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Utility
{
	public class FileUtil
	{
		/// <summary>
		/// Deletes subfolders depth first, then files; with self_delete false, directory_path
		/// itself stays, emptied. Directory.Delete without recursion needs an empty folder, which
		/// the earlier steps provide.
		/// </summary>
		public static void DeleteDirectory(string directory_path, bool self_delete)
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(directory_path);
			DirectoryInfo[] directories = directoryInfo.GetDirectories();
			foreach (DirectoryInfo subDirectory in directories)
			{
				DeleteDirectory(subDirectory.FullName, true);
			}
			FileInfo[] files = directoryInfo.GetFiles();
			foreach (FileInfo fileInfo in files)
			{
				File.Delete(fileInfo.FullName);
			}
			if (self_delete)
			{
				Directory.Delete(directory_path);
			}
		}

		public static void Delete(string path)
		{
			if (File.Exists(path))
			{
				File.Delete(path);
			}
		}

		/// <summary>
		/// Returns false only when source is missing; an existing dest is deleted first because
		/// File.Copy without overwrite throws on it.
		/// </summary>
		public static bool Copy(string source, string dest)
		{
			if (!File.Exists(source))
			{
				return false;
			}
			if (File.Exists(dest))
			{
				Delete(dest);
			}
			File.Copy(source, dest);
			return true;
		}

		public static void DirectoryCopy(string sourceDirName, string destDirName, bool copySubDirs)
		{
			DirectoryInfo directoryInfo = new DirectoryInfo(sourceDirName);
			DirectoryInfo[] directories = directoryInfo.GetDirectories();
			if (!directoryInfo.Exists)
			{
				throw new DirectoryNotFoundException("Source directory does not exist or could not be found: " + sourceDirName);
			}
			if (!Directory.Exists(destDirName))
			{
				Directory.CreateDirectory(destDirName);
			}
			FileInfo[] files = directoryInfo.GetFiles();
			foreach (FileInfo fileInfo in files)
			{
				string destFileName = Path.Combine(destDirName, fileInfo.Name);
				// With overwrite false, an existing destination file makes CopyTo throw;
				// UpdateAndRestart deletes such files beforehand.
				fileInfo.CopyTo(destFileName, false);
			}
			if (copySubDirs)
			{
				foreach (DirectoryInfo subDirectory in directories)
				{
					string destSubDirName = Path.Combine(destDirName, subDirectory.Name);
					DirectoryCopy(subDirectory.FullName, destSubDirName, copySubDirs);
				}
			}
		}
	}
}
