using Osg;
using OsgDB;
using OsgViewer;
using System;
using System.IO;

namespace DRAMELIO.RT.OsgData.Entity
{
    /// <summary>
    /// OSG视图控制
    /// </summary>
    public class OsgViewControl
    {
        /// <summary>
        /// 视口控件
        /// </summary>
        public static OsgViewCtrl _osgViewCtrl;

        /// <summary>
        /// 默认加载索引组件化脸片数
        /// </summary>
        public static int DefaultLoadTileNum = 0;

        public View MainViewer
        {
            get { return _osgViewCtrl.MainViewer; }
        }

        /// <summary>
        /// 窗口句柄
        /// </summary>
        /// <param name="controlHandle"></param>
        public OsgViewControl(IntPtr controlHandle)
        {
            // The viewer control is static and created once until released; later instances reuse it and only
            // reapply the settings below.
            _osgViewCtrl = _osgViewCtrl ?? new OsgViewCtrl(controlHandle, true, true, false, true);

            // Each graphics context gets its own cull-and-draw thread.
            _osgViewCtrl.ThreadingModel = Viewer.ThreadingModel.CullDrawThreadPerContext;
            Osg.NotifyHandler.NotifySeverity = NotifySeverity.FATAL;

            // Up to 8 threads hinted for local and for HTTP database paging.
            DisplaySettings.instance.NumOfDatabaseThreadsHint = 8;
            DisplaySettings.instance.NumOfHttpDatabaseThreadsHint = 8;
            Options options = new Options();
            // Every node read through these options is named after its file name without
            // extension; tile names in the wait lists depend on this.
            options.SetReadNodeFileCallback(new ReadResultCallback((string f, Options o, ReadResult result) =>
             {
                 if (!result.ValidNode()) return;
                 result.Node.Name = Path.GetFileNameWithoutExtension(f);
             }));

            //压缩模板设置
            options.SetModifyOptionsCallback(new ModifyOptionsCallback((f, o) =>
            {
                Options newOptions = new Options();
                string optStr = "noTriStripPolygons Compressor=zlib";
                if (f.EndsWith(".obj", StringComparison.OrdinalIgnoreCase))
                {
                    optStr += " noRotation";
                }
                newOptions.SetOptionString(optStr);
                return newOptions;
            }));
            Registry.Instance.SetOptions(options);
        }

        /// <summary>
        /// Throws if no view control has been created yet.
        /// </summary>
        public static OsgViewer.GraphicsWindow.MouseCursor Cursor
        {
            set { _osgViewCtrl.SetCursor(value); }
        }

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Release()
        {
            // Disposes the shared static control and clears the static field.
            _osgViewCtrl.Dispose();
            _osgViewCtrl = null;
        }

        public static void Resize()
        {
            _osgViewCtrl?.Resize();
        }
    }
}
