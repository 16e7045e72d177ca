/*
 * Extracts a zip archive into a target directory with SharpZipLib, copying each entry to disk in
 * 2048-byte chunks and creating folders as needed. Entries whose path would resolve outside the
 * target directory are skipped. On success it returns the name of the last file found at the
 * archive root, or a single space if there is none. On any exception it returns "1; " followed by
 * the message, so callers must tell success from failure by the content of the string.
 */
using UnityEngine;
using System;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;

public class ZipHelper : MonoBehaviour
{

    /// <summary>
    /// 解压文件
    /// </summary>
    /// <param name="TargetFile"></param>
    /// <param name="fileDir"></param>
    /// <returns></returns>
    public static string unZipFile(string TargetFile, string fileDir)
    {
        string rootFile = " ";

        try
        {
            ZipInputStream s = new ZipInputStream(File.OpenRead(TargetFile.Trim()));
            ZipEntry theEntry;
            //记录解压的文件,如果多层会出问题...

            string createDir = fileDir;
            string dirname = " ";
            //根目录文件 
            while ((theEntry = s.GetNextEntry()) != null)
            {
                // Skips entries such as ../x or absolute paths that would land outside fileDir
                // after normalisation. Such entries are dropped silently and do not fail the
                // extraction.
                if (!IsInsideDirectory(fileDir, theEntry.Name))
                {
                    continue;
                }

                dirname = Path.GetDirectoryName(theEntry.Name);
                // When the directory part contains '/', only its first segment and slash are kept.
                // For example, entry a/b/c.txt gives a/b, which is trimmed to a/.
                if (dirname.IndexOf("/") >= 0)
                {
                    dirname = dirname.Substring(0, dirname.IndexOf("/") + 1);
                }

                string directoryName = Path.GetDirectoryName(theEntry.Name);
                string fileName = Path.GetFileName(theEntry.Name);

                //经过修改,存在多层目录,可读取文件

                if (directoryName != "")
                {

                    // Nested paths are recreated as given. For example, entry a/b/c.txt goes to
                    // fileDir/a/b, and CreateDirectory builds every missing level.
                    createDir = fileDir + "/" + directoryName;
                    if (!Directory.Exists(createDir))
                    {
                        Directory.CreateDirectory(createDir);
                    }
                }
                else if (directoryName == "" && fileName != string.Empty)
                {
                    //跟目录下文件
                    createDir = fileDir;

                    // Each root-level file overwrites this value, so the name returned is that of
                    // the last such file in archive order.
                    rootFile = fileName;
                }
                else if (directoryName != "" && fileName != string.Empty && directoryName.IndexOf("/") > 0)
                {
                    createDir = fileDir + "/" + directoryName;
                }

                if (directoryName == dirname)
                {
                    createDir = fileDir + "/" + dirname;
                }

                // Directory entries such as a/ have an empty file name, so they only create the
                // folder above and write no file.
                if (fileName != string.Empty)
                {
                    // File.Create replaces any existing file with the same name.
                    FileStream streamWriter = File.Create(createDir + "/" + fileName);
                    int size = 2048;
                    byte[] data = new byte[2048];
                    while (true)
                    {
                        // s.Read returns data from the current entry only and returns 0 at its
                        // end, so this loop stops at each entry boundary.
                        size = s.Read(data, 0, data.Length);
                        if (size > 0)
                        {
                            streamWriter.Write(data, 0, size);
                        }
                        else
                        {
                            break;
                        }
                    }
                    streamWriter.Close();
                }
            }
            s.Close();
            return rootFile;
        }
        catch (System.Exception ex)
        {

            // Files extracted before the failure stay on disk.
            return "1; " + ex.Message;
        }

    }

    private static bool IsInsideDirectory(string baseDir, string entryName)
    {
        // Appending a separator stops a sibling such as /data/outX from passing for base
        // /data/out. A null or empty baseDir falls back to "/".
        string root = Path.GetFullPath(string.IsNullOrEmpty(baseDir) ? "/" : baseDir).TrimEnd('/', '\\') + Path.DirectorySeparatorChar;
        // Path.Combine ignores root when entryName is rooted, so an absolute entry resolves
        // elsewhere and fails the check. GetFullPath resolves .. segments before the comparison.
        string target = Path.GetFullPath(Path.Combine(root, entryName));
        return target.StartsWith(root, StringComparison.Ordinal);
    }
}
