/*
 * Creates and extracts zip archives with SharpZipLib. ZipCompress checks its arguments first. It
 * then writes each listed file as a top-level entry, and the files of each listed folder under
 * that folder's own name, using GetRelativePath for the inner part of the name. ZipDeCompress
 * reads entries one at a time and writes them under a target folder, refusing any entry whose
 * resolved path falls outside it. FastZipDeCompress hands extraction to FastZip instead. The
 * methods share no state; one Crc32 instance is reused across the entries of a single ZipCompress
 * call.
 */
using ICSharpCode.SharpZipLib.Checksum;
using ICSharpCode.SharpZipLib.Zip;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace DRAMELIO.Frame.Utility.Helper
{
    /// <summary>
    /// 使用SharpZipLib类进行Zip文件压缩的辅助类
    /// </summary>
    public static class ZipHelper
    {
        /// <summary>
        /// 压缩文件，支持单个文件，多个文件，文件目录
        /// </summary>
        /// <param name="sourceFileLists">要压缩的文件列表</param>
        /// <param name="descFile">压缩后要保存到的文件名</param>
        /// <param name="compression">压缩级别，范围[0-9]</param>
        public static void ZipCompress(List<string> sourceFileLists, string descFile, int compression)
        {
            // All checks run before File.Create, so a bad level, a missing save folder or a
            // missing source throws without creating or truncating descFile.
            if (compression < 0 || compression > 9)
            {
                throw new ArgumentException("错误的压缩级别");
            }
            // A bare file name such as "out.zip" gives a FileInfo whose directory is the current
            // working directory.
            if (!Directory.Exists(new FileInfo(descFile).Directory.ToString()))
            {
                throw new ArgumentException("保存目录不存在");
            }
            foreach (var sourceFileName in sourceFileLists)
            {
                // Each item must exist as either a file or a folder; the first one that is neither
                // aborts the whole call.
                if (!File.Exists(sourceFileName) && !Directory.Exists(sourceFileName))
                {
                    throw new ArgumentException(string.Format("文件{0} 不存在！", sourceFileName));
                }
            }
            //Crc32用于计算校验和以确定文件在存储期间或文件传输中是否已意外损坏
            Crc32 crc32 = new Crc32();
            // File.Create replaces any existing file at descFile; disposing the ZipOutputStream
            // finishes the archive and closes that file stream.
            using (ZipOutputStream zipFileStream = new ZipOutputStream(File.Create(descFile)))
            {
                zipFileStream.SetLevel(compression);//设置压缩级别
                ZipEntry zipEntry;
                for (int i = 0; i < sourceFileLists.Count; i++)
                {
                    // Files are stored under their bare name, so two listed files with one name in
                    // different folders give two entries with the same name.
                    if (File.Exists(sourceFileLists[i]))//如果是单个文件
                    {
                        zipEntry = new ZipEntry(Path.GetFileName(sourceFileLists[i]));
                        // Entries are stamped with the time of compression, not the source file's
                        // own modification time.
                        zipEntry.DateTime = System.DateTime.Now;
                        using (FileStream fs = File.OpenRead(sourceFileLists[i]))
                        {
                            byte[] sourcebytes = new byte[fs.Length];
                            fs.Read(sourcebytes, 0, sourcebytes.Length);
                            // Size and Crc are filled in before PutNextEntry, so the entry header
                            // written by that call already carries them.
                            zipEntry.Size = fs.Length;

                            // The single crc32 is shared by every entry, so Reset is needed here;
                            // without it each checksum would also cover all earlier files.
                            crc32.Reset();
                            crc32.Update(sourcebytes);
                            zipEntry.Crc = crc32.Value;

                            zipFileStream.PutNextEntry(zipEntry);
                            zipFileStream.Write(sourcebytes, 0, sourcebytes.Length);
                        }
                    }
                    else//如果是文件夹
                    {
                        // Only files are listed, recursively, so empty subfolders produce no
                        // entries, and a folder with no files at all adds nothing to the archive.
                        List<string> files = Directory.GetFiles(sourceFileLists[i], "*", SearchOption.AllDirectories).ToList();
                        if (files.Count == 0)
                        {
                            continue;
                        }
                        foreach (string file in files)
                        {
                            //相对路径
                            string tempdirName = GetRelativePath(sourceFileLists[i], file);
                            //也要保存最初文件夹
                            tempdirName = Path.GetFileName(sourceFileLists[i]) + "/" + tempdirName;
                            // For folder "D:\data" and file "D:\data\sub\a.txt", GetRelativePath
                            // returns "sub/a.txt", giving the entry name "data/sub/a.txt" with
                            // forward slashes.
                            zipEntry = new ZipEntry(tempdirName);
                            zipEntry.DateTime = System.DateTime.Now;
                            using (FileStream fs = File.OpenRead(file))
                            {
                                byte[] sourcebytes = new byte[fs.Length];
                                fs.Read(sourcebytes, 0, sourcebytes.Length);
                                zipEntry.Size = fs.Length;

                                crc32.Reset();
                                crc32.Update(sourcebytes);
                                zipEntry.Crc = crc32.Value;

                                zipFileStream.PutNextEntry(zipEntry);
                                zipFileStream.Write(sourcebytes, 0, sourcebytes.Length);
                            }
                        }
                    }
                    zipFileStream.CloseEntry();//写入压缩文件结束标志
                }
            }
        }

        /// <summary>
        /// 解压文件（该方法是ICSharpcode.SharpZipLib 0.48之前的方法）
        /// </summary>
        /// <param name="sourceFile">要解压的源文件</param>
        /// <param name="path">解压后要将文件存储到哪个文件夹中</param>
        public static void ZipDeCompress(string sourceFile, string path)
        {
            if (!File.Exists(sourceFile))
            {
                throw new ArgumentException("要解压的文件不存在。");
            }
            if (!Directory.Exists(path))
            {
                throw new ArgumentException("要解压到的目录不存在！");
            }
            // The trailing separator makes the prefix test exact: with base "C:\out\", a target
            // "C:\outside\x.txt" does not match, though it starts with "C:\out".
            string baseDir = Path.GetFullPath(path);
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }
            //读取压缩文件 (zip文件),准备解压缩
            using (ZipInputStream zipFileToDeCompress = new ZipInputStream(File.OpenRead(sourceFile)))
            {
                ZipEntry theEntry;
                //以ZipEntry为单位,解压缩单个文件
                while ((theEntry = zipFileToDeCompress.GetNextEntry()) != null)
                {
                    string fileName = Path.GetFileName(theEntry.Name);
                    // Names ending in a slash are folder entries and give an empty file name, so
                    // they are skipped; their folders are created when a file inside them is
                    // written.
                    if (fileName != String.Empty)
                    {
                        // GetFullPath resolves ".." parts, so an entry named "../x.txt" under base
                        // "C:\out\" becomes "C:\x.txt" and fails the prefix test below.
                        string targetFile = Path.GetFullPath(path + "\\" + theEntry.Name);
                        if (!targetFile.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                        {
                            throw new ArgumentException(string.Format("压缩包中的条目{0} 位于解压目录之外！", theEntry.Name));
                        }
                        string targetDir = Path.GetDirectoryName(targetFile);
                        // Creates every missing folder on the way to the target, since the archive
                        // may list files before or without their folder entries.
                        if (!string.IsNullOrEmpty(targetDir) && !Directory.Exists(targetDir))
                        {
                            Directory.CreateDirectory(targetDir);
                        }
                        // File.Create overwrites an existing file of the same name.
                        using (FileStream streamWriter = File.Create(targetFile))
                        {
                            int size = 2048;
                            byte[] data = new byte[2048];
                            while (true)
                            {
                                // Read returns only the current entry's decompressed bytes; 0
                                // marks its end, and the outer loop then moves to the next entry.
                                size = zipFileToDeCompress.Read(data, 0, data.Length);
                                if (size > 0)
                                {
                                    streamWriter.Write(data, 0, size);
                                }
                                else
                                {   //解压缩结束
                                    break;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 解压文件（该方法是ICSharpcode.SharpZipLib 0.48之后的方法，使用FastZip类，使得解压缩更快、更方便）
        /// </summary>
        /// <param name="sourceFile">要解压的源文件</param>
        /// <param name="path">解压后要将文件存储到哪个文件夹中</param>
        public static void FastZipDeCompress(string sourceFile, string path)
        {
            //更快、更方便的解压方法
            FastZip fastZip = new FastZip();
            // The null argument is the file filter; unlike ZipDeCompress, this method makes no
            // existence checks of its own, so any error comes from FastZip itself.
            fastZip.ExtractZip(sourceFile, path, null);
        }

        /// <summary>  
        /// 计算两个路径的相对路径  
        /// </summary>  
        /// <param name="pathA">第一个路径</param>  
        /// <param name="pathB">第二个路径</param>  
        /// <returns>两个路径的相对路径</returns>  
        public static string GetRelativePath(string pathA, string pathB)
        {
            // Only the backslash splits the paths, so forward slashes or a trailing separator
            // change the parts. A trailing backslash on pathA adds an empty part, which adds no
            // "../".
            string[] partsA = pathA.Split('\\');
            string[] partsB = pathB.Split('\\');
            // Only the leading parts present in both paths can be compared, so the loop stops at
            // the shorter length.
            int count = partsA.Length >= partsB.Length ? partsB.Length : partsA.Length;
            // -1 means not even the first part matches, for example different drive letters. Then
            // every non-empty part of pathA adds "../" and all of pathB follows. The comparison is
            // case-sensitive, so "C:" and "c:" differ.
            int sameMark = -1;
            for (int i = 0; i < count; i++)//获取"./"的个数  
            {
                if (partsA[i] == partsB[i])
                {
                    sameMark = i;
                }
                else
                {
                    break;
                }
            }
            string betweenString = "";
            for (int i = 0; i < partsA.Length; i++)//获取"../"  
            {
                // Each part of pathA from the first differing one on adds one "../". For example,
                // A = "C:\a\b\c" and B = "C:\a\x\y.txt" give sameMark 1 and two "../", so the
                // result is "../../x/y.txt".
                if (i > sameMark && partsA[i] != string.Empty)
                {
                    betweenString += "../";
                }
            }
            string endString = "";
            for (int i = (sameMark + 1); i < partsB.Length; i++)//获取最后的路径  
            {
                endString = endString + "/" + partsB[i];
            }
            // Removes the "/" placed before the first part; if pathB has no parts beyond the
            // shared ones, endString is empty and Substring(1) throws ArgumentOutOfRangeException.
            endString = endString.Substring(1);
            // The result uses forward slashes, which is the form ZipCompress passes on as part of
            // entry names.
            return betweenString + endString;
        }
    }
}
