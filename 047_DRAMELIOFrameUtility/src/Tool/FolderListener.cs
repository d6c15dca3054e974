using System;
using System.IO;
using DRAMELIO.Frame.Base.Log;

namespace DRAMELIO.Frame.Utility.Tool
{
    /// <summary>
    /// Wraps a FileSystemWatcher over a folder and its subfolders. Handlers run on thread-pool
    /// threads, not on the caller's thread.
    /// </summary>
    public class FolderListener
    {
        private FileSystemWatcher _watcher;
        private readonly string _folderPath;

        public delegate void AddFile(object sender, FileSystemEventArgs e);

        public event AddFile AddFileEvent;

        public delegate void DeletedFile(object sender, FileSystemEventArgs e);

        public event DeletedFile DeletedFileEvent;

        public delegate void FileChanged(object sender, FileSystemEventArgs e);

        public event FileChanged FileChangedEvent;

        public delegate void RenamedFile(object sender, FileSystemEventArgs e);

        public event RenamedFile RenamedFileEvent;

        /// <summary>
        /// 文件夹监听
        /// </summary>
        /// <param name="folderPath">监听路径</param>
        public FolderListener(string folderPath)
        {
            // Construction errors are only logged. The object still exists, and Start then logs
            // its own failure.
            try
            {
                _watcher = new FileSystemWatcher();
                _folderPath = folderPath;
                _watcher.Path = folderPath;
                // LastWrite is not watched, so Changed fires only for size or creation-time
                // changes; an edit that keeps the size raises nothing.
                _watcher.NotifyFilter = NotifyFilters.FileName | NotifyFilters.DirectoryName | NotifyFilters.Size | NotifyFilters.CreationTime;
                _watcher.IncludeSubdirectories = true;


                // Events arrive only after Start sets EnableRaisingEvents.
                _watcher.Created += _watcher_Created;
                _watcher.Changed += _watcher_Changed;
                _watcher.Deleted += _watcher_Deleted;
                _watcher.Renamed += _watcher_Renamed;
            }
            catch (Exception e)
            {
                LogHelper.Error("文件夹监控异常，", e);
            }
        }


        public void Start()
        {
            try
            {
                _watcher.EnableRaisingEvents = true;
                LogHelper.Debug("目录[" + _folderPath + "]监控启动...");
            }
            catch (Exception e)
            {
                LogHelper.Error("文件夹监控启动异常，", e);
            }
        }

        public void Stop()
        {
            try
            {
                if (_watcher == null) return;
                _watcher.EnableRaisingEvents = false;
                _watcher.Dispose();
                // After Stop the watcher is gone, so Start only logs an error; a new
                // FolderListener is needed to resume.
                _watcher = null;
                LogHelper.Debug("文件夹[" + _folderPath + "]监控已停止！");
            }
            catch (Exception s)
            {
                LogHelper.Error("文件夹监控停止异常，", s);
            }
        }

        /// <summary>
        /// 监听到文件或文件夹创建事件
        /// </summary>
        private void _watcher_Created(object sender, FileSystemEventArgs e)
        {
            try
            {
                // Subscriber exceptions are logged, not rethrown. A throwing subscriber stops the
                // subscribers after it.
                AddFileEvent?.Invoke(sender, e);
            }
            catch (Exception s)
            {
                LogHelper.Error("文件夹监控[添加]异常，", s);
            }
        }

        /// <summary>
        /// 监听到文件或文件夹被删除事件
        /// </summary>
        private void _watcher_Deleted(object sender, FileSystemEventArgs e)
        {
            try
            {
                DeletedFileEvent?.Invoke(sender, e);
            }
            catch (Exception s)
            {
                LogHelper.Error("文件夹监控[删除]异常，", s);
            }
        }
        /// <summary>
        /// 监听到文件修改事件
        /// </summary>
        private void _watcher_Changed(object sender, FileSystemEventArgs e)
        {
            try
            {
                FileChangedEvent?.Invoke(sender, e);
            }
            catch (Exception s)
            {
                LogHelper.Error("文件夹监控[改变]异常，", s);
            }
        }
        /// <summary>
        /// 监听到文件或文件夹重命名事件
        /// </summary>
        private void _watcher_Renamed(object sender, RenamedEventArgs e)
        {
            try
            {
                // e is a RenamedEventArgs; subscribers can cast it to read OldFullPath.
                RenamedFileEvent?.Invoke(sender, e);
            }
            catch (Exception s)
            {
                LogHelper.Error("文件夹监控[重命名]异常，", s);
            }
        }
    }
}
