/*
 * Writes zip archives from a directory tree or from chosen paths under a base directory, and
 * unpacks an archive into a directory. Both writers first delete an existing archive, name each
 * entry by cutting the base directory's length from its full path, mark directory entries with a
 * trailing slash, and copy each file's last write time. Extract maps both separators to
 * backslashes, drops a leading one, skips any entry whose resolved path leaves the target
 * directory, overwrites existing files and restores write times.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace Utility {
    /// <summary>
    /// 中身の作業のためのzip取扱クラス。
    /// 
    /// 2014/09/03(水曜) : 新規。
    /// </summary>
    public static class ZipFileWrapper {
        /// <summary>
        /// 指定ディレクトリをZIP圧縮する。
        /// </summary>
        /// <param name="directory">　ディレクトリ。　</param>
        /// <param name="archive_file">　圧縮後のファイル。　</param>
        public static void ArchiveDirectory( string directory, string archive_file ) {
            // 上書きさせると、深刻な状態になるため。
            if( File.Exists( archive_file ) ) {
                // The delete lets FileMode.CreateNew below succeed, since CreateNew fails when the
                // file already exists.
                File.Delete( archive_file );
            }

            using( FileStream fs = System.IO.File.Open( archive_file, FileMode.CreateNew, FileAccess.Write ) ) {
                using( ZipArchive za = new ZipArchive( fs, ZipArchiveMode.Create ) ) {
                    // Recursive enumeration returns files and directories at every depth, so empty
                    // directories get entries too.
                    foreach( string entry in System.IO.Directory.EnumerateFileSystemEntries( directory, "*", SearchOption.AllDirectories ) ) {
                        // The cut keeps a leading separator unless directory ends with one:
                        // C:\data with C:\data\a.txt gives \a.txt, while C:\data\ gives a.txt;
                        // Extract drops that leading backslash.
                        string subpath = entry.Substring( directory.Length );

                        if( System.IO.File.Exists( entry ) ) {
                            using( FileStream file_stream = File.Open( entry, FileMode.Open, FileAccess.Read ) ) {
                                ZipArchiveEntry za_entry = za.CreateEntry( subpath );
                                // Files and directory entries both keep their last write time.
                                za_entry.LastWriteTime = File.GetLastWriteTime( entry );
                                // The entry stream is closed before the next CreateEntry, as a
                                // ZipArchive in Create mode allows only one open entry at a time.
                                using( Stream entry_stream = za_entry.Open() ) {
                                    file_stream.CopyTo( entry_stream );
                                }
                            }
                        } else if( System.IO.Directory.Exists( entry ) ) {
                            // The trailing slash marks a directory entry with no data, which
                            // Extract recognises after turning it into a backslash.
                            za.CreateEntry( subpath + @"/" ).LastWriteTime = File.GetLastWriteTime( entry );
                        }
                    }
                }
            }

        }
        /// <summary>
        /// 指定されたファイルリストをZIP圧縮する。
        /// </summary>
        /// <param name="directory">　ディレクトリ。　</param>
        /// <param name="archive_file">　圧縮後のファイル。　</param>
        /// <param name="target_list">　圧縮するファイルのリスト。　</param>
        public static void ArchiveFiles( string directory, string archive_file, List<string> target_list ) {
            // 上書きさせると、深刻な状態になるため。
            if( File.Exists( archive_file ) ) {
                File.Delete( archive_file );
            }

            using( FileStream fs = File.Open( archive_file, FileMode.CreateNew, FileAccess.Write ) ) {
                using( ZipArchive za = new ZipArchive( fs, ZipArchiveMode.Create ) ) {
                    // 指定ファイルを順次走査していき、ファイルは書込み、ディレクトリは再度走査させる。
                    foreach( string target in target_list ) {
                        // Each target is relative to directory; a target that is neither an
                        // existing file nor an existing directory adds nothing.
                        string path = System.IO.Path.Combine( directory, target );
                        string subpath = path.Substring( directory.Length );
                        if( System.IO.File.Exists( path ) ) {
                            using( FileStream file_stream = File.Open( path, FileMode.Open, FileAccess.Read ) ) {
                                ZipArchiveEntry za_entry = za.CreateEntry( subpath );
                                za_entry.LastWriteTime = File.GetLastWriteTime( path );
                                using( Stream entry_stream = za_entry.Open() ) {
                                    file_stream.CopyTo( entry_stream );
                                }
                            }
                        } else if( System.IO.Directory.Exists( path ) ) {
                            // A directory target gets its own entry and then all its contents,
                            // named relative to directory rather than to the target: with C:\d and
                            // target logs, C:\d\logs\x.txt becomes \logs\x.txt.
                            za.CreateEntry( subpath + @"/" ).LastWriteTime = File.GetLastWriteTime( path );
                            foreach( string entry in System.IO.Directory.EnumerateFileSystemEntries( path, "*", SearchOption.AllDirectories ) ) {
                                string subpath2 = entry.Substring( directory.Length );

                                if( System.IO.File.Exists( entry ) ) {
                                    using( FileStream file_stream = File.Open( entry, FileMode.Open, FileAccess.Read ) ) {
                                        ZipArchiveEntry za_entry = za.CreateEntry( subpath2 );
                                        za_entry.LastWriteTime = File.GetLastWriteTime( entry );
                                        using( Stream entry_stream = za_entry.Open() ) {
                                            file_stream.CopyTo( entry_stream );
                                        }
                                    }
                                } else if( System.IO.Directory.Exists( entry ) ) {
                                    za.CreateEntry( subpath2 + @"/" ).LastWriteTime = File.GetLastWriteTime( entry );
                                }
                            }
                        }
                    }
                }
            }


        }

        /// <summary>
        /// ZIP展開。
        /// </summary>
        /// <param name="directory">　解凍先。　</param>
        /// <param name="archive_file">　圧縮ファイル。　</param>
        public static void Extract( string directory, string archive_file ) {
            try {
                using( FileStream fs = File.Open( archive_file, FileMode.Open, FileAccess.Read ) ) {
                    try {
                        using( ZipArchive za = new ZipArchive( fs, ZipArchiveMode.Read ) ) {
                            // Resolving directory with "." and adding a separator means a sibling
                            // such as C:\out2 never passes the prefix test for C:\out.
                            string base_path = System.IO.Path.GetFullPath( System.IO.Path.Combine( directory, "." ) );
                            if( !base_path.EndsWith( System.IO.Path.DirectorySeparatorChar.ToString() ) ) {
                                base_path += System.IO.Path.DirectorySeparatorChar;
                            }
                            foreach( ZipArchiveEntry entry in za.Entries ) {
                                // Both separators are treated alike, so archives written here with
                                // backslash names and ones with slash names extract the same way.
                                string path = entry.FullName.Replace( '/', '\\' );

                                // 先頭がディレクトリ指定になっていたら、省略する。
                                if( path.IndexOf( @"\" ) == 0 ) {
                                    // A leading backslash would make Path.Combine treat the name
                                    // as rooted and ignore directory, so it is removed first.
                                    path = path.Substring( 1, path.Length - 1 );
                                }

                                string out_path = System.IO.Path.GetFullPath( System.IO.Path.Combine( directory, path ) );
                                // 解凍先の外を指すエントリは展開しない。
                                if( !out_path.StartsWith( base_path, StringComparison.OrdinalIgnoreCase ) ) {
                                    continue;
                                }
                                if( path.EndsWith( @"\" ) ) {
                                    // ディレクトリだったら。
                                    if( !Directory.Exists( out_path ) ) {
                                        // The write time is set only for directories created here;
                                        // failure to set it is logged and extraction goes on.
                                        Directory.CreateDirectory( out_path );

                                        try {
                                            Directory.SetLastWriteTime( out_path, entry.LastWriteTime.DateTime );
                                        } catch( Exception ex ) {
                                            Melvivex.Program.ExceptionLog( "Extract.ZipFileWrapper", ex, "" );
                                        }

                                    }
                                } else {
                                    // ファイルだったら。
                                    Directory.CreateDirectory( Path.GetDirectoryName( out_path ) );
                                    // 上書きの許可を行う。
                                    if( File.Exists( out_path ) ) {
                                        File.Delete( out_path );
                                    }
                                    using( FileStream entry_stream = System.IO.File.Open( out_path, FileMode.CreateNew, FileAccess.Write ) ) {
                                        using( Stream file_stream = entry.Open() ) {
                                            file_stream.CopyTo( entry_stream );
                                        }
                                    }
                                    // Set after the stream is closed, so the write itself does not
                                    // leave the modification time; LastWriteTime.DateTime drops
                                    // the stored offset.
                                    File.SetLastWriteTime( out_path, entry.LastWriteTime.DateTime );
                                }
                            }
                        }
                    } catch( System.IO.InvalidDataException ex2 ) {
                        // An unreadable archive is only logged, so the caller gets a normal return
                        // and any files already written stay in place.
                        Melvivex.Program.ExceptionLog( "Extract1(InvalidDataException)", ex2, "" );
                    } catch( System.Exception ex3 ) {
                        Melvivex.Program.ExceptionLog( "Extract1(InvalidDataException)", ex3, "" );
                        // A file that could not be written fails the extraction for the caller.
                        throw;
                    } finally {
                        // The archive stream is closed here on every path out of the inner block,
                        // including the rethrow.
                        fs.Close();
                        fs.Dispose();
                    }
                }
            } catch( System.IO.InvalidDataException ex1 ) {
                Melvivex.Program.ExceptionLog( "Extract(InvalidDataException)", ex1, "" );
            } catch( System.Exception ex ) {
                Melvivex.Program.ExceptionLog( "Extract(Exception)", ex, "" );
                // Failures from opening the file or writing an entry are logged and thrown again;
                // an archive that cannot be read was already handled by the inner catch.
                throw ex;
            }
        }
    }
}
