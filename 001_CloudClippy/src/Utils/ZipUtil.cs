using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpZipLib.Zip;
using System.Windows.Forms;
using ICSharpCode.SharpZipLib.Checksum;
using CloudClippy.ViewModel;

namespace CloudClippy.Utils
{
    public static class ZipUtil
    {
        public static void ZipFiles(string inputFolderPath, string outputPathAndFile, string password, TrayMenuModel trayMenuModel)
        {
            ArrayList fileList = GenerateFileList(inputFolderPath); //generate file list

             // Parent path length, without a trailing separator, plus one separator is cut from each
             // file path, so entry names start with the input folder's own name. For example, with
             // input C:\Data\Docs the parent C:\Data gives 7 + 1 = 8, and C:\Data\Docs\a.txt is stored
             // as Docs\a.txt; with input C:\Docs the parent C:\ gives 2 + 1 = 3.
             int TrimLength =(Directory.GetParent(inputFolderPath)).ToString().TrimEnd(Path.DirectorySeparatorChar).Length;
            //find number of chars to remove    from original file path
            TrimLength += 1; //remove '\'

            using ZipOutputStream OutputStream= new ZipOutputStream(File.Create(outputPathAndFile)); //create zip stream
            // A null or empty password leaves the archive unencrypted.
            if (password != null && password != String.Empty)
                OutputStream.Password = password;
            OutputStream.SetLevel(9);//maximum compression

            ZipEntry ZipEntry;
            FileStream ObjFileStream; byte[] content;
            int cnt = 0;
            foreach (string file in fileList)//for each file, generate a zipentry
            {
                // Abort is checked only between files. Breaking out still finishes and closes the
                // stream, so a partial archive is left on disk.
                if (trayMenuModel.IsAborting)
                    break;
                // The countdown counts the current file, so the first file shows the total count.
                trayMenuModel.ClipboardBoxWorkingStatus = (fileList.Count - cnt).ToString() + C.L.Packen;
                ZipEntry = new ZipEntry(file.Remove(0, TrimLength));
                OutputStream.PutNextEntry(ZipEntry);

                // Empty-folder markers get an entry but no data.
                if (!file.EndsWith(@"/")) // if a file ends with '/' its a directory
                {
                    // The whole file is buffered in memory before it is written.
                    using (ObjFileStream = File.OpenRead(file))
                    {
                        content = new byte[ObjFileStream.Length];
                        ObjFileStream.Read(content, 0, content.Length);
                    }
                    OutputStream.Write(content, 0, content.Length);
                }
                cnt++;
            }
            OutputStream.Finish();//Finish/Close the zip stream
            OutputStream.Close();
        }
        static ArrayList GenerateFileList(string Dir)
        {
           ArrayList files = new ArrayList();
           bool Empty = true;
           foreach (string file in Directory.GetFiles(Dir)) // add all files in directory
           {
               files.Add(file);
               Empty = false;
           }
           // A folder is listed as an empty marker only when it has neither files nor subfolders.
           if (Empty && Directory.GetDirectories(Dir).Length == 0)
           {
               files.Add(Dir + @"/"); // empty directory, add to list
           }
           foreach (string dirs in Directory.GetDirectories(Dir)) // recursive method for all subdirectories
               foreach (object obj in GenerateFileList(dirs))
               {
                   files.Add(obj);
               }
           return files; // return file list
        }
        public static void UnZipFiles(string zipPathAndFile, string outputFolder, string password, bool deleteZipFile)
        {
            using ZipInputStream zipStream = new ZipInputStream(File.OpenRead(zipPathAndFile));
            if(password!= null && password != String.Empty)
                zipStream.Password = password;
            ZipEntry theEntry;
            while ((theEntry = zipStream.GetNextEntry()) != null)
            {
                string directoryName = outputFolder;
                string fileName = System.IO.Path.GetFileName(theEntry.Name) ;

                if (directoryName != "")
                    Directory.CreateDirectory(directoryName);
                    // Directory entries have an empty file name and are skipped. Any entry whose
                    // name contains ".ini" anywhere is skipped too.
                    if (fileName != string.Empty && theEntry.Name.IndexOf(".ini") < 0)
                    {
                        string file = directoryName + "\\" + theEntry.Name;
                        // The same space removal is applied to the base path below, so both sides
                        // of the prefix check agree.
                        file = file.Replace("\\ ", "\\");
                        string basePath = Path.GetFullPath((directoryName + "\\").Replace("\\ ", "\\"));
                        file = Path.GetFullPath(file);
                        // Entries that resolve outside the output folder, for example through
                        // "..", are skipped.
                        if (!file.StartsWith(basePath, StringComparison.OrdinalIgnoreCase))
                            continue;
                        //create directory
                        string fileDirectory = Path.GetDirectoryName(file);
                         if (!Directory.Exists(fileDirectory)) Directory.CreateDirectory(fileDirectory);

                        using FileStream streamWriter = File.Create(file);

                        int size = 2048;
                        byte[] data = new byte[2048];
                        while (true)
                        {
                            // Read returns 0 at the end of the current entry's data, not at the
                            // end of the archive.
                            size = zipStream.Read(data, 0, data.Length);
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

            zipStream.Close();
            // The archive is deleted only after the stream is closed, even if entries were
            // skipped.
            if (deleteZipFile)
                File.Delete(zipPathAndFile);

           
        }

    }
}
