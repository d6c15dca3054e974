using System;
using System.Linq;

namespace DRAMELIO.TS.PhotoAttribute
{
    /// <summary>
    /// 数据路径信息
    /// </summary>
    class DataPathInfo
    {
        /// <summary>
        /// 工作空间类型
        /// </summary>
        public WorkspaceType WorkspaceType { get; private set; }

        /// <summary>
        /// 工作空间路径
        /// </summary>
        public String WorkspacePath { get; private set; }

        /// <summary>
        /// 数据集路径
        /// </summary>
        public string DatasetPath { get; private set; }

        /// <summary>
        /// 是否含有数据集路径
        /// </summary>
        public bool HasDatasetPath
        {
            get
            {
                return !String.IsNullOrWhiteSpace(DatasetPath);
            }
        }

        /// <summary>
        /// 数据名
        /// </summary>
        public String DataName { get; private set; }

        /// <summary>
        /// 扩展名
        /// </summary>
        public String Extension { get; private set; }

        /// <summary>
        /// 数据路径信息解析
        /// </summary>
        /// <param name="fileName">文件路径</param>
        public DataPathInfo(String fileName)
        {
            // Start every property at its empty state so that an early return leaves a
            // WorkspaceType of Unknown and null paths, not values from a partial parse.
            WorkspaceType = WorkspaceType.Unknown;
            WorkspacePath = null;
            DatasetPath = null;
            DataName = null;
            Extension = null;
            // Only a path holding a backslash or slash is parsed, so a bare name such as "layer" stays
            // Unknown with a null DataName and WorkspacePath.
            if (String.IsNullOrWhiteSpace(fileName) || fileName.IndexOfAny(new[] { '\\', '/' }) < 0)
                return;
            DataName = System.IO.Path.GetFileNameWithoutExtension(fileName);
            Extension = System.IO.Path.GetExtension(fileName);
            WorkspacePath = System.IO.Path.GetDirectoryName(fileName);
            if (String.IsNullOrWhiteSpace(WorkspacePath))
                return;
            // Match on a lower-cased copy so that ".GDB" and ".gdb" are treated alike, while
            // WorkspacePath keeps its original case for opening.
            String workspacePath1 = WorkspacePath.ToLower();
            // Contains rather than EndsWith also catches a data item inside a dataset folder of
            // the database, such as "D:\a.gdb\DS\Layer".
            if (workspacePath1.Contains(".gdb"))
            {
                WorkspaceType = WorkspaceType.Gdb;
                // When the directory does not end at the database, its last segment is taken as
                // the dataset. For "D:\a.gdb\DS\Layer" this gives DatasetPath "DS" and
                // WorkspacePath "D:\a.gdb". Only one level is split off.
                if (!workspacePath1.EndsWith(".gdb"))
                {
                    DatasetPath = System.IO.Path.GetFileName(WorkspacePath);
                    WorkspacePath = System.IO.Path.GetDirectoryName(WorkspacePath);
                }
            }
            else if (workspacePath1.Contains(".mdb"))
                {
                    WorkspaceType = WorkspaceType.Mdb;
                    if (!workspacePath1.EndsWith(".mdb"))
                    {
                        DatasetPath = System.IO.Path.GetFileName(WorkspacePath);
                        WorkspacePath = System.IO.Path.GetDirectoryName(WorkspacePath);
                    }
            }
            else if (workspacePath1.Contains(".sde"))
            {
                WorkspaceType = WorkspaceType.Sde;
                if (!workspacePath1.EndsWith(".sde"))
                {
                    DatasetPath = System.IO.Path.GetFileName(WorkspacePath);
                    WorkspacePath = System.IO.Path.GetDirectoryName(WorkspacePath);
                }
            }
            else if (System.IO.Directory.Exists(WorkspacePath))
            {
                WorkspaceType = WorkspaceType.File;
            }
        }
    }

    /// <summary>
    /// 工作空间类型
    /// </summary>
    enum WorkspaceType
    {
        /// <summary>
        /// 文件
        /// </summary>
        File = 0,
        /// <summary>
        /// 文件地理数据库
        /// </summary>
        Gdb = 1,
        /// <summary>
        /// 个人地理数据库
        /// </summary>
        Mdb = 2,
        /// <summary>
        /// sde数据库
        /// </summary>
        Sde = 3,
        /// <summary>
        /// 未知
        /// </summary>
        Unknown = 4
    }
}
