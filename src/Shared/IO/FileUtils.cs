/*
 * Reads and writes files under the application root path, and opens packaged assets through the
 * current activity. The write methods report failure as false rather than throwing. The read
 * methods return an empty array or list when the file is missing or reading fails. Lookups try the
 * root path first and then the name as given, and each stream is closed in a finally block whether
 * or not the work succeeded.
 */
using Android.Content.Res;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Shared.IO
{
    public static class FileUtils
    {
        /// <summary>
        /// Captured once when the class initializes. A later change to Application.RootPath reaches
        /// GetImageFilePath, which reads it directly, but not the methods that use this field.
        /// </summary>
        public static readonly string RootPath = Application.RootPath;
        public static void DeleteFile(string path) { System.IO.File.Delete(path); }
        public static Stream GetStreamFromResource(string path)
        {
            AssetManager assetManager = Application.Activity.Assets;
            return assetManager.Open(path);
        }
        public static bool WriteFileByBytes(string fileName, byte[] bytes)
        {
            // A null or blank name returns false at once. Otherwise the name is trimmed before
            // joining, so " a.bin " writes RootPath/a.bin.
            if (fileName == null || (fileName = fileName.Trim()) == "") return false;
            FileStream fileStream = null;
            try
            {
                // FileMode.Create truncates an existing file, so the bytes replace any earlier
                // content.
                fileStream = new FileStream(Path.Combine(RootPath, fileName), FileMode.Create, FileAccess.Write);
                fileStream.Write(bytes, 0, bytes.Length);
                fileStream.Flush();
                return true;
            }
            catch (Exception)
            {

                return false;
            }
            finally
            {
                // Close errors are swallowed so they cannot replace the true or false already
                // being returned.
                try
                {
                    if (fileStream != null) fileStream.Close();
                }
                catch
                {
                }
            }

        }
        /// <summary>
        /// The caller keeps ownership of inputStream: it is read to its end but never closed here.
        /// </summary>
        public static bool WriteFileByInputStream(string fileName, Stream inputStream)
        {
            if (fileName == null || (fileName = fileName.Trim()) == "") return false;
            try
            {
                using FileStream fileStream = new FileStream(Path.Combine(RootPath, fileName), FileMode.Create, FileAccess.Write);
                // Copies in 4 KB chunks until Read returns 0, which marks the end of the input
                // stream.
                byte[] buffer = new byte[1024 * 4];
                int bufferSize = 0;
                while ((bufferSize = inputStream.Read(buffer, 0, buffer.Length)) != 0)
                {
                    fileStream.Write(buffer, 0, bufferSize);
                    fileStream.Flush();
                }
                fileStream.Close();
                Console.WriteLine(fileName);
                return true;
            }
            catch (Exception)
            {

                return false;
            }
        }
        /// <summary>
        /// Returns the first existing candidate, or "" when there is none. For "a.png" with no skin
        /// set, it checks "a.png", then RootPath/a.png, then RootPath/Phone/a.png.
        /// </summary>
        public static string GetImageFilePath(string fileName)
        {
            if (fileName == null) return "";
            if (File.Exists(fileName)) return fileName;
            if (File.Exists(Path.Combine(Application.RootPath, fileName)))
                return Path.Combine(Application.RootPath, fileName);
            string path = null;
            if (Application.Skin == null) path = "Phone/" + fileName;
            else path = Application.Skin + "/" + fileName;
            if (File.Exists(Path.Combine(Application.RootPath, path)))
                return Path.Combine(Application.RootPath, path);
            return "";
        }
        /// <summary>
        /// Tries RootPath/fileName first. The fallback "Phone/" + fileName is checked relative to
        /// the process working directory, not under RootPath. A missing file or any read error
        /// gives an empty array.
        /// </summary>
        public static byte[] ReadImage11111(string fileName)
        {
            string path = fileName;
            fileName = "Phone/" + fileName;

            FileStream fileStream = null;
            try
            {
                if (File.Exists(Path.Combine(RootPath, path)))
                {
                    fileStream = new FileStream(Path.Combine(RootPath, path), FileMode.Open, FileAccess.Read);
                }
                else if (File.Exists(fileName))
                {
                    fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                }
                else return new byte[0];
                // The buffer is sized from the file's length, so an empty file also yields a
                // zero-length array.
                byte[] bytes = new byte[fileStream.Length];
                fileStream.Read(bytes, 0, bytes.Length);
                return bytes;
            }
            catch (Exception)
            {

                return new byte[0];
            }
            finally
            {
                try
                {
                    if (fileStream != null) fileStream.Close();
                }
                catch
                {
                }
            }
        }
        /// <summary>
        /// Returns one entry per line, without line terminators. Because lines are added as they
        /// are read, an error partway through returns the lines gathered so far rather than an
        /// empty list.
        /// </summary>
        public static List<string> ReadStringList(string fileName, Encoding encoding)
        {
            List<string> datas = new List<string>();
            StreamReader reader = null;
            try
            {
                if (File.Exists(Path.Combine(RootPath, fileName)))
                {
                    reader = new StreamReader(Path.Combine(RootPath, fileName), encoding);
                }
                else if (File.Exists(fileName))
                {
                    reader = new StreamReader(fileName, encoding);
                }
                else return datas;
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    datas.Add(line);
                }
                return datas;
            }
            catch (Exception)
            {

                return datas;
            }
            finally
            {
                // Unlike the other readers, the close here is not wrapped in its own try.
                if (reader != null) reader.Close();
            }
        }
        /// <summary>
        /// When fileName is absolute, Path.Combine returns it unchanged, so the first check already
        /// covers absolute paths. A missing file or any error yields an empty array.
        /// </summary>
        public static byte[] ReadFile(string fileName)
        {
            FileStream fileStream = null;
            try
            {
                if (File.Exists(Path.Combine(RootPath, fileName)))
                {
                    fileStream = new FileStream(Path.Combine(RootPath, fileName), FileMode.Open, FileAccess.Read);
                }
                else if (File.Exists(fileName))
                {
                    fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                }
                else return new byte[0];
                byte[] bytes = new byte[fileStream.Length];
                fileStream.Read(bytes, 0, bytes.Length);
                return bytes;
            }
            catch (Exception)
            {

                return new byte[0];
            }
            finally
            {
                if (fileStream != null) fileStream.Close();
            }
        }
    }
}
