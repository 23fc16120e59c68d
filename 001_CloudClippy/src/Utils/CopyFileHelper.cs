using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using CloudClippy.ViewModel;

namespace CloudClippy.Utils
{
    /// <summary>
    /// Thrown when the items to upload share no folder.
    /// </summary>
    public class RootFolderException : Exception
    {
        public RootFolderException(string message)
            : base(message)
        { }
    }

    /// <summary>
    /// Gathers the files and folders of the clipboard in a temporary folder before they are packed.
    /// </summary>
    public static class CopyFileHelper
    {
        /// <summary>
        /// The deepest folder that holds all items; a single folder holds itself.
        /// </summary>
        public static string GetRootFolder(StringCollection items)
        {
            string root = null;
            foreach (var item in items)
            {
                var path = Path.GetFullPath(item).TrimEnd(Path.DirectorySeparatorChar);
                if (root == null)
                    root = Directory.Exists(path) ? path : Path.GetDirectoryName(path);
                while (root != null && path != root
                    && !path.StartsWith(root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase))
                {
                    root = Path.GetDirectoryName(root);
                }
                if (root == null)
                    throw new RootFolderException("No folder holds " + item);
            }
            return root;
        }

        /// <summary>
        /// The name of the folder, or null when the path is no folder.
        /// </summary>
        public static string GetFolderName(string path)
        {
            return Directory.Exists(path) ? new DirectoryInfo(path).Name : null;
        }

        /// <summary>
        /// The path of name + extension in the folder, numbered ("name-1.zip") while that path is taken.
        /// </summary>
        public static string GetNewFilename(string name, string folder, string extension)
        {
            var path = Path.Combine(folder, name + extension);
            for (int i = 1; File.Exists(path) || Directory.Exists(path); i++)
                path = Path.Combine(folder, string.Format("{0}-{1}{2}", name, i, extension));
            return path;
        }

        public static string GetNewTemporaryFolder(string name, string folder)
        {
            return GetNewFilename(name, folder, string.Empty);
        }

        /// <summary>
        /// Adds every folder and file below root to the lists.
        /// </summary>
        public static void TraverseTree(string root, List<string> folders, List<string> files)
        {
            foreach (var folder in Directory.GetDirectories(root))
            {
                folders.Add(folder);
                TraverseTree(folder, folders, files);
            }
            files.AddRange(Directory.GetFiles(root));
        }

        /// <summary>
        /// Makes target and, below it, the folders of source; false when that fails.
        /// </summary>
        public static bool CreateDirectories(List<string> folders, string source, string target)
        {
            try
            {
                Directory.CreateDirectory(target);
                foreach (var folder in folders)
                    Directory.CreateDirectory(Path.Combine(target, Path.GetRelativePath(source, folder)));
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the files of source (a folder, or a single file) to target, counting filesLeft down on the
        /// working status. A file that can't be copied is left out: CheckFilesExist finds it missing.
        /// </summary>
        public static void CopyFiles(List<string> files, string source, string target, TrayMenuModel trayMenuModel, ref int filesLeft)
        {
            foreach (var file in files)
            {
                if (trayMenuModel.IsAborting)
                    return;
                trayMenuModel.ClipboardBoxWorkingStatus = filesLeft + C.L.DateienZusammenfassen;
                try
                {
                    File.Copy(file, GetTargetPath(file, source, target), true);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    C.log("Could not copy {0}: {1}", file, e.Message);
                }
                filesLeft--;
            }
        }

        public static bool CheckFilesExist(List<string> files, string source, string target)
        {
            return files.All(file => File.Exists(GetTargetPath(file, source, target)));
        }

        /// <summary>
        /// Deletes what the folder holds; what is in use stays.
        /// </summary>
        public static void EmptyDirectory(string folder)
        {
            foreach (var entry in Directory.GetFileSystemEntries(folder))
            {
                try
                {
                    if (Directory.Exists(entry))
                        Directory.Delete(entry, true);
                    else
                        File.Delete(entry);
                }
                catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
                {
                    C.log("Could not delete {0}: {1}", entry, e.Message);
                }
            }
        }

        private static string GetTargetPath(string file, string source, string target)
        {
            return Directory.Exists(source)
                ? Path.Combine(target, Path.GetRelativePath(source, file))
                : Path.Combine(target, Path.GetFileName(file));
        }
    }
}
