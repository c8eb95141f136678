/*
 * Shared file helpers are reached through a lazily created single instance: writing UTF-8 text,
 * listing files, deleting files by age, a simple binary check, and password-based file encryption
 * with matching decryption. Encrypt produces a file laid out as a 16-byte salt, then a 16-byte IV,
 * then AES-CBC ciphertext of Deflate-compressed content. The three decrypt methods read that same
 * layout, derive the key from the password and salt, and undo encryption and then compression.
 * Each decrypt method writes its plain result to a sibling file with the .dec extension. The
 * in-memory variants copy that result into the caller's buffer and delete the file.
 * DeleteFileOfPeriod uses GetFileList, and GetPeriodByDays produces a day-based span of the kind
 * DeleteFileOfPeriod takes.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using QuLog = Melvivex.Program;
using System.Collections.Generic;

namespace Melvivex
{
    /// <summary>
    /// 複数のクラスから使われるメソッドのみ。ひとつのクラスだけて使われるものはそれぞれのクラスににある。
    /// </summary>
    public class FileManager : IDisposable
    {
        #region "Singleton pattern"

        /// <summary>
        /// オブジェクトがすでに破壊されたかどうか検出するため
        /// </summary>
        private bool disposedValue = false;  // 重複する呼び出しを検出するには
        /// <summary>
        /// Backing field for Instance; it stays null until Instance is first read.
        /// </summary>
        private static FileManager _Instance;

        /// <summary>
        /// 後始末処理の実装し、破壊処理
        /// </summary>
        /// <param name="disposing">明示的な呼び出しなら真</param>
        protected virtual void Dispose(bool disposing)
        {
            // Only the first call sets the flag; later calls do nothing, whatever disposing is. No
            // resources are released here.
            if (!disposedValue)
            {
                disposedValue = true;
            }
        }

        /// <summary>
        /// このインスタンスの後始末処理を実行
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Creates the instance on first access and returns that same object on every later access.
        /// </summary>
        public static FileManager Instance
        {
            get
            {
                if (null == _Instance)
                {
                    _Instance = new FileManager();
                }
                return _Instance;
            }
        }

        #endregion 

        /// <summary>
        /// Chunk size in bytes used when streaming data through the cipher and the compressor.
        /// </summary>
        private const int READ_BUF_SIZE = 4096;
        /// <summary>
        /// AES block and key sizes are given in bits, so both mean 16 bytes. The 16-byte IV and the
        /// 16-byte derived key used below depend on that.
        /// </summary>
        private const int AES_BLOCK_SIZE = 128;
        private const int AES_KEY_SIZE = 128;
        /// <summary>
        /// Salt length in bytes. The code also uses it as the IV length and the derived key length,
        /// so all three are 16 bytes.
        /// </summary>
        private const int AES_SALT_SIZE = 16;


        /// <summary>
        /// ファイルをセーブする。ディレクトリは作られません。必要に応じて事前作成してください。
        /// </summary>
        /// <param name="path"></param>
        /// <param name="contents"></param>
        /// <param name="overwrite"></param>
        /// <returns></returns>
        public bool WriteFile(string path, string contents, bool overwrite = true)
        {
            // Any failure, such as a missing directory or a locked file, is reported through
            // QuLog.ExceptionLog and becomes a false return instead of an exception.
            try
            {
                // 上書き指定が有効であればおなじファイル名のファイルを消してから保存する
                if (overwrite)
                {
                    if (File.Exists(path))
                    {
                        File.Delete(path);
                    }
                }

                // Encoding.UTF8 writes a byte order mark before the text.
                using (var sw = new StreamWriter(path, append: false, encoding: Encoding.UTF8))
                {
                    sw.Write(contents);
                    sw.Close();
                }
            }
            catch (Exception ex)
            {
                QuLog.ExceptionLog("WriteFile", ex);
                return false;
            }

            return true;
        }

        /// <summary>
        /// ディレクトリ内にあるファイルのリストを返す
        /// </summary>
        /// <param name="path"></param>
        /// <param name="with_subfolder">サブフォルダーも含めるなら真</param>
        /// <returns></returns>
        public FileInfo[] GetFileList(string path, bool with_subfolder = false)
        {
            // A missing directory yields an empty array rather than an exception.
            var files = new List<FileInfo>();

            if (!Directory.Exists(path))
            {
                return files.ToArray();
            }
            var dir = new DirectoryInfo(path);

            // Recursion is depth first, and subfolder files are added before this folder's own
            // files. For folder A holding a.txt and subfolder B holding b.txt, the result is
            // b.txt, then a.txt.
            if (with_subfolder)
            {
                // サブフォルダーのリストを取得
                foreach (var d in dir.GetDirectories())
                {
                    // サブフォルダー内のファイルをリストに追加（再帰呼び出し。サブフォルダー以下にさらにフォルダーがあっても取得できる）
                    foreach (var f in GetFileList(d.FullName, with_subfolder: true))
                    {
                        files.Add(f);
                    }
                }
            }

            // ファイルを取得
            foreach (var f in dir.GetFiles())
            {
                files.Add(f);
            }

            return files.ToArray();
        }


        /// <summary>
        /// 日数指定で、TimeSpanを作るメソッド
        /// </summary>
        /// <param name="days"></param>
        /// <returns></returns>
        public TimeSpan GetPeriodByDays(int days)
        {
            // Zero days gives a zero span; otherwise days are turned into hours. For example, 3
            // days becomes TimeSpan(72, 0, 0). Negative days give a negative span.
            if (0 == days)
            {
                return new TimeSpan();
            }
            return new TimeSpan(24 * days, 0, 0);
        }


        /// <summary>
        /// 指定日以前の作成、または更新日になったファイルを削除する
        /// </summary>
        /// <param name="path"></param>
        /// <param name="period"></param>
        /// <returns></returns>
        public bool DeleteFileOfPeriod(string path, TimeSpan period)
        {
            // A missing directory is the only case that returns false; failures to delete
            // individual files still end in true.
            if (!Directory.Exists(path))
            {
                return false;
            }

            // Example: with a period of 7 days and now at noon on the 10th, limitTime is noon on
            // the 3rd. A file last written at 11:00 on the 3rd is deleted, while one written at
            // 13:00 that day survives.
            var limitTime = DateTime.Now - period;

            // Only files directly inside path are checked, because GetFileList is called without
            // subfolders. The age test uses LastWriteTime only, not creation time.
            foreach (var fi in GetFileList(path))
            {
                if (fi.LastWriteTime < limitTime) // regist_time < (DateTime.Now - period) lower thant period
                {
                    try
                    {
                        // A file that cannot be deleted is logged through QuLog.ExceptionLogDummy
                        // and skipped, so the loop goes on with the remaining files.
                        File.Delete(fi.FullName);
                    }
                    catch (Exception ex)
                    {
                        QuLog.ExceptionLogDummy("DeleteFileOfPeriod", ex);
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// バイナリファイルかどうかチェック。バイナリファイルなら１。
        /// </summary>
        /// <param name="file_path"></param>
        /// <returns></returns>
        public int IsBinaryFile(string file_path)
        {
            // Returns 1 when any byte is 8 or lower and 0 otherwise, so an empty file gives 0.
            int res = 0;
            byte[] data = null;
            // The whole file is loaded into memory, with its length cast to int, before any byte
            // is examined.
            using (var file = new FileStream(file_path, FileMode.Open, FileAccess.Read))
            {
                // create a byte array to read the data
                var length = (int)file.Length; // get file length
                data = new byte[length];            // create buffer
                int count;              // actual number of bytes read
                int sum = length;       // number of bytes remaining

                // read until Read method returns 0 (end of the stream has been reached)
                while (sum > 0)
                {
                    // Reads in chunks of at most 1024 bytes. The offset length - sum points just
                    // past the bytes already read; for a 2500-byte file the offsets are 0, 1024
                    // and 2048 when each read fills its request.
                    count = file.Read(data, offset: length - sum, count: Math.Min(1024, sum));
                    sum -= count;
                }
                file.Dispose();
            }

            for (int i = 0; i < data.Length; i++)
            {
                // Control bytes 0 through 8 count as binary. Tab (9), line feed (10) and carriage
                // return (13) do not, so ordinary text gives 0. UTF-8 multi-byte characters use
                // byte values of 128 and up, so they also pass.
                if (8 >= data[i])
                {
                    res = 1;
                    break;
                }
            }

            return res;
        }

        /// <summary>
        /// 指定されたファイルを暗号化する。ファイル名は「元のファイル名（拡張子なし）＋.enc」にする。
        /// </summary>
        /// <param name="file_path">暗号化するファイルのパス</param>
        /// <param name="password"></param>
        /// <returns>成功したら真</returns>
        public bool Encrypt(string file_path, string password)
        {
            var stopWatch = new Stopwatch();
            stopWatch.Start();

            // ファイルを暗号化して書き込む
            int iFileReadLength;
            Byte[] abyteBuffer = new Byte[READ_BUF_SIZE];

            // Output goes next to the input with its extension replaced, so report.txt becomes
            // report.enc, and FileMode.Create overwrites any existing file of that name. The
            // source file is left in place. There is no try block, so IO or crypto errors
            // propagate to the caller; otherwise the method returns true.
            using (var fileOutStream = new FileStream(Path.Combine(Path.GetDirectoryName(file_path), Path.GetFileNameWithoutExtension(file_path)) + ".enc", FileMode.Create, FileAccess.Write))
            {
                // 汎用 (共通鍵) 暗号化アルゴリズムをラップします
                using (AesManaged aesEncryptor = new AesManaged())
                {
                    aesEncryptor.BlockSize = AES_BLOCK_SIZE;
                    aesEncryptor.KeySize = AES_KEY_SIZE;
                    aesEncryptor.Mode = CipherMode.CBC;
                    aesEncryptor.Padding = PaddingMode.PKCS7;

                    // キー用のソルトを作る
                    var genAesSaltForKey = new Rfc2898DeriveBytes(password, AES_SALT_SIZE);
                    var saltBytes = new Byte[AES_SALT_SIZE];
                    // The constructor that takes a size generated a random 16-byte salt. It is
                    // stored in the file header because the key cannot be rebuilt from the
                    // password without it.
                    saltBytes = genAesSaltForKey.Salt;
                    // 16 bytes of derived key material give the 128-bit key that AES_KEY_SIZE asks
                    // for.
                    var keyBytes = genAesSaltForKey.GetBytes(AES_SALT_SIZE);

                    aesEncryptor.Key = keyBytes;
                    // A fresh random IV for each file means the same input and password produce
                    // different output each time.
                    aesEncryptor.GenerateIV(); 
                    ICryptoTransform encryptor = aesEncryptor.CreateEncryptor(aesEncryptor.Key, aesEncryptor.IV); 
                    // 暗号化ストリームを作る
                    using (CryptoStream encStream = new CryptoStream(fileOutStream, encryptor, CryptoStreamMode.Write)) 
                    { 
                        // Salt and then IV are written straight to the file stream before any data
                        // passes through encStream. They therefore sit unencrypted at the head of
                        // the file, 32 bytes in total, and the decrypt methods read them back in
                        // this order.
                        fileOutStream.Write(saltBytes, 0, AES_SALT_SIZE);
                        fileOutStream.Write(aesEncryptor.IV, 0, AES_SALT_SIZE); 
                        // 圧縮ストリームを暗号化ストリームに入れる 
                        using (DeflateStream deflateOutStream = new DeflateStream(encStream, CompressionMode.Compress)) 
                        { 
                            // ファイルを読み込んで圧縮→暗号化 
                            using (FileStream fileInStream = new FileStream(file_path, FileMode.Open, FileAccess.Read)) 
                            { 
                                while ((iFileReadLength = fileInStream.Read(abyteBuffer, 0, READ_BUF_SIZE)) > 0) 
                                { 
                                    deflateOutStream.Write(abyteBuffer, 0, iFileReadLength); 
                                } 
                            } 
                        }
                    }
                }
            }

            // 処理時間を出し終了
            stopWatch.Stop();
            long mSTime = stopWatch.ElapsedMilliseconds;

            return true;
        }

        /// <summary>
        /// 暗号化されたファイルの元をファイルを取り出す
        /// </summary>
        /// <param name="file_path"></param>
        /// <param name="password"></param>
        /// <returns></returns>
        public bool Decrypt(string file_path, string password)
        {
            int iFileReadLength;
            var abyteBuffer = new Byte[READ_BUF_SIZE];
            // report.enc yields report.dec in the same directory; an existing .dec file is
            // overwritten.
            var decryptFilePath = Path.Combine(Path.GetDirectoryName(file_path), Path.GetFileNameWithoutExtension(file_path)) + ".dec";

            try
            {
                using (var fileOutStream = new FileStream(decryptFilePath, FileMode.Create, FileAccess.Write))
                {
                    using (var fileInStream = new FileStream(file_path, FileMode.Open, FileAccess.Read))
                    {
                        using (var aesEncryptor = new AesManaged())
                        {
                            aesEncryptor.BlockSize = AES_BLOCK_SIZE;
                            aesEncryptor.KeySize = AES_KEY_SIZE;
                            aesEncryptor.Mode = CipherMode.CBC;
                            aesEncryptor.Padding = PaddingMode.PKCS7;

                            // ソルトを取り出す
                            var saltBytes = new byte[AES_SALT_SIZE];
                            // The header is read in the order Encrypt wrote it: salt, then IV, 16
                            // bytes each. The cipher data therefore starts at byte 32.
                            fileInStream.Read(saltBytes, 0, AES_SALT_SIZE);
                            // IVを取り出す
                            var ivBytes = new byte[AES_SALT_SIZE];
                            fileInStream.Read(ivBytes, 0, AES_SALT_SIZE);
                            aesEncryptor.IV = ivBytes;

                            // Encrypt用パスワードと取り出したソルトからKEYを再現する
                            Rfc2898DeriveBytes genAesKey = new Rfc2898DeriveBytes(password, saltBytes);
                            // The same password and stored salt reproduce the same 16-byte key,
                            // because the derivation is deterministic for a given password, salt
                            // and iteration count.
                            byte[] keyBytes = genAesKey.GetBytes(AES_SALT_SIZE);
                            aesEncryptor.Key = keyBytes;

                            var decryptor = aesEncryptor.CreateDecryptor(aesEncryptor.Key, aesEncryptor.IV);
                            using (var decStream = new CryptoStream(fileInStream, decryptor, CryptoStreamMode.Read))
                            {
                                using (var deflateInStream = new DeflateStream(decStream, CompressionMode.Decompress))
                                {
                                    // Each read pulls bytes through the chain file, then decrypt,
                                    // then inflate, which is the reverse of Encrypt's write chain.
                                    while (0 < (iFileReadLength = deflateInStream.Read(abyteBuffer, 0, READ_BUF_SIZE)))
                                    {
                                        fileOutStream.Write(abyteBuffer, 0, iFileReadLength);

                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // A wrong password or a damaged file usually shows up here as a padding or
                // decompression exception. The partial .dec file is removed so no truncated output
                // is left behind, and false is returned.
                QuLog.ExceptionLogDummy("Decrypt", ex);

                if (File.Exists(decryptFilePath))
                {
                    File.Delete(decryptFilePath);
                }
                return false;
            }

            return true;
        }

        /// <summary>
        /// 暗号化されたファイルの元のファイルをメモリーに取り出す
        /// </summary>
        /// <param name="file_path"></param>
        /// <param name="password"></param>
        /// <param name="sb"></param>
        /// <returns></returns>
        public bool DecryptStrings(string file_path, string password, StringBuilder sb)
        {
            // ファイルを復号して書き込む
            int iFileReadLength;
            var abyteBuffer = new Byte[READ_BUF_SIZE];
            // The plain text is staged in a .dec file beside the input and read back afterwards;
            // any existing file of that name is overwritten.
            var decryptFilePath = Path.Combine(Path.GetDirectoryName(file_path), Path.GetFileNameWithoutExtension(file_path)) + ".dec";

            try
            {
                // 汎用 (共通鍵) 暗号化アルゴリズムをラップします
                using (var fileOutStream = new FileStream(decryptFilePath, FileMode.Create, FileAccess.Write))
                {
                    using (var fileInStream = new FileStream(file_path, FileMode.Open, FileAccess.Read))
                    {

                        using (var aesEncryptor = new AesManaged())
                        {
                            aesEncryptor.BlockSize = AES_BLOCK_SIZE;
                            aesEncryptor.KeySize = AES_KEY_SIZE;
                            aesEncryptor.Mode = CipherMode.CBC;
                            aesEncryptor.Padding = PaddingMode.PKCS7;


                            // ソルトを取り出す
                            var saltBytes = new byte[AES_SALT_SIZE];
                            fileInStream.Read(saltBytes, 0, AES_SALT_SIZE);

                            // IVを取り出す
                            var ivBytes = new byte[AES_SALT_SIZE];
                            fileInStream.Read(ivBytes, 0, AES_SALT_SIZE);
                            aesEncryptor.IV = ivBytes;

                            // Encrypt用パスワードと取り出したソルトからKEYを再現する
                            var genAesKey = new Rfc2898DeriveBytes(password, saltBytes);
                            byte[] keyBytes = genAesKey.GetBytes(AES_SALT_SIZE);
                            aesEncryptor.Key = keyBytes;


                            var decryptor = aesEncryptor.CreateDecryptor(aesEncryptor.Key, aesEncryptor.IV);
                            using (var decStream = new CryptoStream(fileInStream, decryptor, CryptoStreamMode.Read))
                            {
                                using (var deflateInStream = new DeflateStream(decStream, CompressionMode.Decompress))
                                {
                                    while (0 < (iFileReadLength = deflateInStream.Read(abyteBuffer, 0, READ_BUF_SIZE)))
                                    {
                                        fileOutStream.Write(abyteBuffer, 0, iFileReadLength);
                                    }
                                }
                            }
                        }
                    }
                }
                if (File.Exists(decryptFilePath))
                {
                    // ReadAllText detects a byte order mark and otherwise decodes as UTF-8. The
                    // text is appended to whatever sb already holds, and then the staging file is
                    // deleted.
                    sb.Append(File.ReadAllText(decryptFilePath));
                    File.Delete(decryptFilePath);
                }
            }
            catch (Exception ex)
            {
                // Failures are logged under the name Decrypt and the staging file is removed. Text
                // is appended to sb only after decryption has fully completed.
                QuLog.ExceptionLog("Decrypt", ex);

                if (File.Exists(decryptFilePath))
                {
                    File.Delete(decryptFilePath);
                }
                return false;
            }

            return true;
        }


        /// <summary>
        /// 暗号化、圧縮されたファイルの元のファイルをメモリーに圧縮を解除して取り出す
        /// </summary>
        /// <param name="file_path"></param>
        /// <param name="password"></param>
        /// <param name="ms"></param>
        /// <returns></returns>
        public bool DecryptStrings(string file_path, string password, MemoryStream ms)
        {
            // ファイルを復号して書き込む
            int iFileReadLength;
            byte[] abyteBuffer = new Byte[READ_BUF_SIZE];
            // As in the other decrypt methods, a sibling .dec file is used for staging and
            // overwritten if it already exists.
            var decryptFilePath = Path.Combine(Path.GetDirectoryName(file_path), Path.GetFileNameWithoutExtension(file_path)) + ".dec";
            try
            {
                // 汎用 (共通鍵) 暗号化アルゴリズムをラップします
                using (var fileOutStream = new FileStream(decryptFilePath, FileMode.Create, FileAccess.Write))
                {
                    using (var fileInStream = new FileStream(file_path, FileMode.Open, FileAccess.Read))
                    {
                        using (var aesEncryptor = new AesManaged())
                        {
                            aesEncryptor.BlockSize = AES_BLOCK_SIZE;
                            aesEncryptor.KeySize = AES_KEY_SIZE;
                            aesEncryptor.Mode = CipherMode.CBC;
                            aesEncryptor.Padding = PaddingMode.PKCS7;


                            // ソルトを取り出す
                            var saltBytes = new byte[AES_SALT_SIZE];
                            fileInStream.Read(saltBytes, 0, AES_SALT_SIZE);

                            // IVを取り出す
                            var ivBytes = new byte[AES_SALT_SIZE];
                            fileInStream.Read(ivBytes, 0, AES_SALT_SIZE);
                            aesEncryptor.IV = ivBytes;

                            // Encrypt用パスワードと取り出したソルトからKEYを再現する
                            var genAesKey = new Rfc2898DeriveBytes(password, saltBytes);

                            byte[] keyBytes = genAesKey.GetBytes(AES_SALT_SIZE);
                            aesEncryptor.Key = keyBytes;


                            var decryptor = aesEncryptor.CreateDecryptor(aesEncryptor.Key, aesEncryptor.IV);
                            using (var decStream = new CryptoStream(fileInStream, decryptor, CryptoStreamMode.Read))
                            {
                                using (var deflateInStream = new DeflateStream(decStream, CompressionMode.Decompress))
                                {
                                    while (0 < (iFileReadLength = deflateInStream.Read(abyteBuffer, 0, READ_BUF_SIZE)))
                                    {
                                        fileOutStream.Write(abyteBuffer, 0, iFileReadLength);
                                        // Each chunk goes both to the staging file and to ms, so
                                        // ms receives the whole decompressed content. Position in
                                        // ms ends after the last byte written, so a reader must
                                        // seek back to the start first.
                                        ms.Write(abyteBuffer, 0, iFileReadLength);
                                    }
                                }
                            }
                        }
                    }
                }

                // Here the staging file is only a by-product and is deleted once decryption
                // completes.
                if (File.Exists(decryptFilePath))
                {
                    File.Delete(decryptFilePath);
                }
            }
            catch (Exception ex)
            {
                QuLog.ExceptionLog("Decrypt", ex);

                // On failure, ms may already hold the first part of the content, since it is
                // written chunk by chunk; only the staging file is cleaned up.
                if (File.Exists(decryptFilePath))
                {
                    File.Delete(decryptFilePath);
                }
                return false;
            }

            return true;
        }

    }
}
