/*
 * Keeps loaded layers in a dictionary keyed by data name and builds new layers from a file or
 * folder path. CreateOsgLayerFormPath picks the layer type by the kind of path: a .tif becomes a
 * RasterLayer over a textured quad, other files that are neither models nor point clouds become
 * VectorLayers, point clouds become PointCloudLayers, and model files or tiled folders become
 * ModelLayers. For a folder it reads an optional metadata.xml, builds a paged LOD index file,
 * reads it back and decides which tiles to load first. The collection ignores duplicate adds and
 * updates or removals of unknown names, but its getter throws for an unknown name.
 */
using DevExpress.XtraSplashScreen;
using DRAMELIO.Frame.Base.Log;
using DRAMELIO.Frame.UI;
using DRAMELIO.Frame.Utility;
using DRAMELIO.Frame.Utility.Helper;
using Osg;
using OsgDB;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Color = System.Drawing.Color;

namespace DRAMELIO.RT.OsgData.Entity
{
    public class OsgLayerCollection
    {
        /// <summary>
        /// One layer per name; the first one added under a name is kept.
        /// </summary>
        private Dictionary<string, IOsgLayer> _layers { get; set; } = new Dictionary<string, IOsgLayer>();

        public int Count
        {
            get { return _layers.Count; }
        }

        public List<string> LayerNames
        {
            get
            {
                return _layers.Keys.ToList();
            }
        }

        /// <summary>
        /// Get throws for a name that is not loaded; set does nothing for such a name, so it can
        /// replace an existing entry but never add one.
        /// </summary>
        public IOsgLayer this[string dataName]
        {
            get
            {
                if (!_layers.ContainsKey(dataName))
                {
                    throw new Exception("未加载数据" + dataName);
                }
                return _layers[dataName];
            }
            set
            {
                if (!_layers.ContainsKey(dataName))
                    return;
                _layers[dataName] = value;
            }
        }

        public void Add(string dataName, IOsgLayer osgLayer)
        {
            if (_layers.ContainsKey(dataName))
                return;
            _layers.Add(dataName, osgLayer);
        }

        public void Remove(string dataName)
        {
            if (!_layers.ContainsKey(dataName))
                return;
            _layers.Remove(dataName);
        }

        public bool ContainsKey(string dataName)
        {
            return _layers.ContainsKey(dataName);
        }

        public void Clear()
        {
            _layers.Clear();
        }

        /// <summary>
        /// Deferred LINQ over the live dictionary: the result reflects the layers at enumeration
        /// time, and changing the collection while enumerating throws.
        /// </summary>
        public IEnumerable<KeyValuePair<string, IOsgLayer>> Where(Func<KeyValuePair<string, IOsgLayer>, bool> predicate)
        {
            return _layers.Where(predicate);
        }

        /// <summary>
        /// The name falls back to the file name without extension; readChildNodeName decides
        /// whether file-based model layers get an empty pending list and, for folders, which tiles
        /// to load; a null progressOutput for a folder is replaced by a splash screen.
        /// </summary>
        public static IOsgLayer CreateOsgLayerFormPath(string path, string name = "", List<string> readChildNodeName = null, Action<string> progressOutput = null)
        {
            if (!File.Exists(path) && !Directory.Exists(path))
                throw new Exception("数据[" + path + "]不存在");
            // e.g. a path ending in "site.obj" with an empty or blank name gives the data name
            // "site".
            var dataName = string.IsNullOrWhiteSpace(name) ? Path.GetFileNameWithoutExtension(path) : name;
            // A non-null readChildNodeName makes file-based ModelLayers start with an empty
            // pending list instead of null.
            var noProgressOutput = readChildNodeName == null;
            //判断是否是文件
            if (File.Exists(path))
            {
                IOsgLayer osgLayer;

                // Raster and vector handling comes first, for any file that is neither a 3D model
                // nor point cloud data.
                if (!FileHelper.Is3dModelData(path) && !FileHelper.IsPointCloudData(path))//数据
                {
                    if (path.EndsWith(".tif", StringComparison.OrdinalIgnoreCase))//DTM
                    {
                        var rdnode = createSceneGraph(path);
                        rdnode.Name = dataName;
                        osgLayer = new RasterLayer(dataName, path, rdnode.ToSwitch());
                    }
                    else
                    {
                        var vdnode = ReaderWriter.ReadNodeFile(path);//默认颜色的话不用设置
                        if (path.EndsWith(".shp", StringComparison.OrdinalIgnoreCase))
                            vdnode.ModifyColor(Color.FromArgb(0, 153, 255, 1));
                        vdnode.Name = dataName;
                        osgLayer = new VectorLayer(dataName, path, vdnode.ToSwitch());
                    }
                }
                else if (FileHelper.IsPointCloudData(path))//点云
                {
                    var pdNode = ReaderWriter.ReadLasFile(path);

                    pdNode.Name = dataName;
                    osgLayer = new PointCloudLayer(dataName, path, pdNode.ToSwitch());
                }
                else      //模型
                {
                    if (path.EndsWith(".osgt")) //osg文件
                    {
                        var mdNode = ReaderWriter.ReadNodeFile(path);

                        // A Group root is converted through its Group form; any other node is
                        // wrapped directly.
                        var mdSwitch = (mdNode is Group) ? ((Group)mdNode).ToSwitch() : mdNode.ToSwitch();
                        mdSwitch.Name = dataName;
                        osgLayer = noProgressOutput ? new ModelLayer(dataName, path, mdSwitch .ToSwitch() ): new ModelLayer(dataName, path, mdSwitch.ToSwitch(), new List<string>());
                    }
                    else//obj模型
                    {
                        var isobj = path.EndsWith(".obj", StringComparison.OrdinalIgnoreCase);
                        var mdNode = ReaderWriter.ReadNodeFile(path, isobj);
                        var mdSwitch = mdNode.ToSwitch();
                        mdSwitch.Name = dataName;
                        osgLayer = noProgressOutput ? new ModelLayer(dataName, path, mdSwitch.ToSwitch()) : new ModelLayer(dataName, path, mdSwitch.ToSwitch(), new List<string>());
                    }
                }
                return osgLayer; 
            }
            else   //大文件夹数据  paged lod
            {
                //读取元数据
                MetadataInfo metadataInfo = null;
                // metadata.xml is optional; without it, or when its origin is illegal, the index
                // file is built with a null origin.
                if (File.Exists(path + "\\metadata.xml"))
                    metadataInfo = new MetadataInfo(path + "\\metadata.xml");
                var srsOrigin = metadataInfo != null && !metadataInfo.OriginIsIllegal ? new Vec3d(metadataInfo.SRSOriginX, metadataInfo.SRSOriginY, metadataInfo.SRSOriginZ) : null;
                var progressOutputIsNull = false;
                // With no caller progress sink, a splash form is shown and its description becomes
                // the sink; the flag marks that this method opened the form, so only then does
                // finally close it.
                if (progressOutput==null)
                {
                    SplashScreenManager.ShowForm(typeof(FrmLoading));
                    SplashScreenManager.Default.SetWaitFormCaption("正在加载数据:" + name);
                    SplashScreenManager.Default.SetWaitFormDescription("请稍候...... ");
                    progressOutput = s => { SplashScreenManager.Default.SetWaitFormDescription(s); };
                    progressOutputIsNull = true;
                }
                
                try
                {
                progressOutput?.Invoke("元数据读取成功，开始创建索引文件...");

                string lodindexfile = PageLoadUtil.CreatePagedLodIndexFile(path, srsOrigin, false, progressOutput);

                progressOutput?.Invoke("索引文件创建成功，开始读取...");

                // The index file's root must be a Group; any other node type makes this cast throw
                // InvalidCastException.
                var node = (Group)ReaderWriter.ReadNodeFile(lodindexfile);
                node.Name = dataName;
                var mSwitch = node.ToSwitch();
                // Unlike file layers, ChildNumber here is the switch's child count.
                var osgLayerModelLayer = new ModelLayer(dataName, path, mSwitch, null, (int)mSwitch.NumChildren);
                osgLayerModelLayer.MetadataInfo = metadataInfo;

                // Caller-given tile names win; otherwise a positive DefaultLoadTileNum picks the
                // first tiles; otherwise WaitLoadNodesName stays null.
                if (readChildNodeName != null)
                {
                    osgLayerModelLayer.WaitLoadNodesName = readChildNodeName;
                }
                else if (OsgViewControl.DefaultLoadTileNum > 0)
                {
                    int index = 0;
                    List<string> waitLoaded = new List<string>();
                    for (uint i = 0; i < mSwitch.NumChildren; i++)
                    {
                        // The check runs before each add, so DefaultLoadTileNum + 1 names are
                        // taken: with 3 and ten children, indexes 0 to 3 give four names.
                        if (index > OsgViewControl.DefaultLoadTileNum)
                        {
                            break;
                        }
                        waitLoaded.Add(mSwitch.GetChild(i).Name);
                        index++;
                    }
                    osgLayerModelLayer.WaitLoadNodesName = waitLoaded;
                }

                return osgLayerModelLayer;
                }
                finally
                {
                    // The splash form is closed even when loading throws.
                    if (progressOutputIsNull && SplashScreenManager.Default != null) SplashScreenManager.CloseForm();
                }
            }
        }

        /// <summary>
        /// 创建场景图谱。TRSData需要通过该方法手动创建
        /// </summary>
        public static Node createSceneGraph(string tifPath)
        {
            // Builds a geode holding one textured quad with the image read from tifPath; lighting
            // mode is set PROTECTED and the state is placed in the transparent bin.
            Geode geode = new Geode();
            StateSet stateset = geode.GetOrCreateStateSet();
            stateset.SetMode(Osg.GL.LIGHTING, StateAttribute.Values.PROTECTED);
            stateset.SetRenderingHint(StateSet.RenderingHint.TRANSPARENT_BIN);
            Image image = ReaderWriter.ReadImage(tifPath);
            Texture2D texture2D = new Texture2D();
            texture2D.Image = image;
            // The quad spans 0 to 1 on X and Y with texture coordinates 0 to 1, so its size does
            // not depend on the image's size.
            Drawable quad = Geometry.CreateTexturedQuadGeometry(new Vec3f(),
                                              new Vec3f(1f, 0f, 0f), new Vec3f(0f, 1f, 0f), 1, 1);
            quad.GetOrCreateStateSet().SetTextureAttributeAndModes(0, texture2D, StateAttribute.Values.ON);
            geode.AddDrawable(quad);
            return geode;
        }

    }
}
