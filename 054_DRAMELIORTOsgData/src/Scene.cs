/*
 * Keeps a name-keyed layer collection in step with the children of the view's root group, and
 * drives the camera, lighting, outlines and child switches for those layers. Loading runs from
 * LoadData, which turns file paths or key/value pairs into layers and passes them to
 * LoadOrUpdateLayer. That method calls UpdateGroupData per layer, which replaces the same-named
 * root child or queues the node for appending, and then records the layer in _layers. Each method
 * that changes the scene reads SceneData first and assigns the group back to _view.SceneData
 * afterwards, because the getter may build a new wrapper group. The camera methods do nothing
 * unless the view's manipulator is an OrbitManipulator.
 */
using Osg;
using OsgFX;
using OsgGA;
using OsgUtil;
using OsgViewer;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace DRAMELIO.RT.OsgData
{
    /// <summary>
    /// 场景管理类
    /// </summary>
    public class Scene
    {
        /// <summary>
        ///图层名冲突后，询问用户是否导入的回调委托对象
        /// </summary>
        /// <param name="layerName"></param>
        /// <returns></returns>
        public delegate bool IsLoadDataList(string layerName);
        /// <summary>
        /// Raised by LoadData only for items given as plain path strings. A true result for a
        /// candidate name makes LoadData try the next numbered suffix. Renaming goes on for as long
        /// as a handler returns true, and with no subscriber only duplicates within the same call
        /// are renamed.
        /// </summary>
        public event IsLoadDataList IsLoadDataListEvent;
        #region 属性
        /// <summary>
        /// GUIEventHandler对象 事件和处理器
        /// </summary>
        public FuncGUIEventHandler GUIEventHandler
        {
            get { return _view.GUIEventHandler; }
        }         
        /// <summary>
        /// View的视屏
        /// </summary>
        public Camera Camera
        {
            get { return _view.Camera; }
        }
        /// <summary>
        /// 光标
        /// </summary>
        public GraphicsWindow.MouseCursor Cursor
        {
            set { Entity.OsgViewControl.Cursor = value; }
        }
        /// <summary>
        /// 光照模型开关(默认关闭)
        /// </summary>
        public bool EnabledLight
        {
            // Any mode other than NO_LIGHT counts as on, but the setter only ever picks HEADLIGHT
            // or NO_LIGHT.
            get { return _view.lightingMode != View.LightingMode.NO_LIGHT; }
            set
            {
                _view.lightingMode = value ? View.LightingMode.HEADLIGHT : View.LightingMode.NO_LIGHT;
            }
        }
        /// <summary>
        /// 光照明亮度（0-100）
        /// </summary>
        public float LightBrightness
        {
            get
            {
                Vec4f ambient = _view.Light.Ambient;
                // Reads back on the 0-100 setter scale. For example, setting 50 stores ambient
                // 0.5, and this returns 50.
                return (ambient.X + ambient.Y + ambient.Z) / 3 * 100;
            }
            set
            {
                // Setting the brightness while lighting is off is silently ignored, so
                // EnabledLight has to be set to true first.
                if (!EnabledLight) return;
                // For example, 150 is clamped to 100 and stores an ambient of (1,1,1,1), while -5
                // is clamped to 0 and gives black ambient. Alpha is always 1.
                value = value > 100 ? 100 : (value < 0 ? 0 : value);//值确保在0-100区间
                float v = value / 100;
                _view.Light.Ambient = new Vec4f(v, v, v, 1);
            }
        }
        /// <summary>
        /// 获取场景的 舞台(根节点)
        /// </summary>
        public Group SceneData
        {
            get
            {
                Group group = null;
                // When the root is the axis node (matched by name), it is wrapped in a new Group
                // that the view does not hold yet. Callers must assign the result back to
                // _view.SceneData for added children to appear. A root that is neither the axis
                // node nor a Group yields null.
                if (_view.SceneData.Name.Equals(_view.AxisNodeName))
                {
                    group = new Group();
                    group.AddChild(_view.SceneData);
                }
                else if (_view.SceneData is Group)
                {
                    return _view.SceneData as Group;
                }
                return group;
            }
        }
        /// <summary>
        /// 是否启用鼠标双击跳到主场景中心
        /// </summary>
        public bool Enabled2ClickFocus
        {
            get => _view.EnabledDoubleClickFocus;
            set
            {
                _view.EnabledDoubleClickFocus = value;
            }
        }
        /// <summary>
        /// Layers registered by name. UpdateGroupData adds to it, RemoveLayers and ClearLayers
        /// remove from it, and the root child for each layer carries the same name.
        /// </summary>
        private Entity.OsgLayerCollection _layers { get; set; }
        private View _view { get; set; }
        #region 主体构造
        public Scene(View view)
        {
            _view = view;
            // Starts empty even when the view already shows content, so layer lookups only see
            // layers loaded through this instance.
            _layers = new Entity.OsgLayerCollection();
            //动态调度页面细节等级的目标数量
            _view.DatabasePager.TargetMaximumNumberOfPageLOD = 3;
        }


        #region For TUI
        #region Model Data
        /// <summary>
        /// 将模型数据添加入场景
        /// </summary>
        /// <param name="node">节点</param>
        public void add(Node node)
        {
            // The node is only attached to the root and is not registered in _layers, so
            // ContainsLayer, ZoomToLayer and the other layer methods will not find it.
            Group group = SceneData;
            group.AddChild(node);
            // The write-back is needed because SceneData may have returned a fresh group that
            // wraps the axis node.
            _view.SceneData = group;
        }
        #endregion

        #region Layer Data 图层数据相关函数
        /// <summary>
        /// 图层是否存在
        /// </summary>
        /// <param name="dataName">图层名称</param>
        /// <returns></returns>
        public bool ContainsLayer(string dataName)
        {
            // A null, empty or whitespace name returns false without a dictionary lookup, so
            // GetLayer and ZoomToLayer also accept such names and simply find nothing.
            return string.IsNullOrWhiteSpace(dataName) ? false : _layers.ContainsKey(dataName);
        }
        /// <summary>
        /// 获取图层数据
        /// </summary>
        /// <param name="dataName">数据名称</param>
        /// <returns></returns>
        public Entity.IOsgLayer GetLayer(string dataName)
        {
            // Returns null for an unknown or blank name instead of throwing.
            if (ContainsLayer(dataName))
                return _layers[dataName];
            return null;
        }
        /// <summary>
        /// 根据过滤条件获取图层集合 <代码>Where(p => p.Value.CurrentNode != null)</代码>
        /// </summary>
        /// <param name="predicate"></param>
        /// <returns></returns>
        public IEnumerable<KeyValuePair<string, Entity.IOsgLayer>> GetLayers(Func<KeyValuePair<string, Entity.IOsgLayer>, bool> predicate)
        {
            // The filter is lazy and runs each time the result is enumerated, not when this method
            // is called.
            return _layers.Where(predicate);
        }
        /// <summary>
        /// 清空图层对象
        /// </summary>
        public void ClearLayers()
        {
            // Empties the registry first and then has the view clear its own content.
            _layers.Clear();
            _view.ClearAll();
        }
        /// <summary>
        /// 以switch的方式控制图层是否显示
        /// </summary>
        /// <param name="name"></param>
        public void ShowOrHideLayer(string name)
        {//节点是否加载到场景中
            // Despite the name, this does not toggle on Visible. WaitLoadNodesName decides the
            // outcome: null shows all children, an empty list hides all children, and a non-empty
            // list leaves the switch and Visible unchanged.
            if (!_layers.ContainsKey(name)) return;
            //Osg.Switch图层切换节点(已经加载到场景中)
            Entity.IOsgLayer layer = _layers[name];
            if (layer.WaitLoadNodesName == null)
            {
                //切换节点全部显示
                layer.CurrentNode.SetAllChildrenOn();
                layer.Visible = true;
            }
            else if (layer.WaitLoadNodesName.Count < 1)
            {
                //切换节点全部关闭显示（所有子节点）
                layer.CurrentNode.SetAllChildrenOff();
                layer.Visible = false;
            }
        }
        /// <summary>
        /// 显示或隐藏图层子节点
        /// </summary>
        /// <param name="layerName">图层名称</param>
        /// <param name="showNodeName">显示的子节点名称集合</param>
        /// <param name="hideNodeName">隐藏显示的子节点名称集合</param>
        public void ShowHideChildNode(string layerName, List<string> showNodeName, List<string> hideNodeName)
        {//节点是否加载到场景中
            // Unknown layer names return quietly. Both lists must be non-null because Contains is
            // called on them for every child.
            if (!_layers.ContainsKey(layerName)) return;
            //Osg.Switch图层切换节点(已经加载到场景中)
            Entity.IOsgLayer layer = _layers[layerName];
            //遍历图层的Switch节点下的所有节点（仅处理第一层）
            for (uint i = 0; i < layer.CurrentNode.NumChildren; i++)
            {
                // Only direct children of the layer's switch are matched by name. A name in both
                // lists ends hidden, because the hide test runs second.
                string name = layer.CurrentNode.GetChild(i).Name;
                if (showNodeName.Contains(name))
                { //切换节点显示
                    layer.CurrentNode.SetValue(i, true);
                }
                if (hideNodeName.Contains(name))
                {//切换节点隐藏显示
                    layer.CurrentNode.SetValue(i, false);
                }
            }
        }
        /// <summary>
        /// 加载或更新图层数据
        /// </summary>
        /// <param name="layers">Osg.Node数据</param>
        public void LoadOrUpdateLayer(IEnumerable<Entity.IOsgLayer> layers)
        {
            // The root is fetched once, so every replacement and append in this batch lands in the
            // same group.
            var groupData = SceneData;
            // New nodes are collected and appended only after the loop, so each scan in
            // UpdateGroupData sees just the root children present before this call. Two new layers
            // with the same name in one batch are therefore both appended.
            List<Node> waitNode = new List<Node>();
            foreach (var item in layers)
            {
                UpdateGroupData(ref groupData, ref waitNode, item);
            }
            foreach (var item in waitNode)
            {
                groupData.AddChild(item);
            }
            // Writes the root back, which matters when SceneData created a new wrapper group.
            _view.SceneData = groupData;
        }
        /// <summary>
        /// 移除图层数据
        /// </summary>
        /// <param name="layerNames">图层名称</param>
        public void RemoveLayers(List<string> layerNames)
        {
            // Registry entries are removed first, and names that are not registered are skipped.
            layerNames.ForEach(v =>
            {
                if (!_layers.ContainsKey(v)) return;
                _layers.Remove(v);
            });
            Group groupData = SceneData;
            List<Node> waitRmNode = new List<Node>();
            for (uint i = 0; i < groupData.NumChildren; i++)
            {
                var nodeTemp = groupData.GetChild(i);
                // Only non-Camera children that are Groups are candidates, and they are matched by
                // node name against the requested layer names.
                if (nodeTemp is Camera || nodeTemp as Group == null) continue;
                if (layerNames.FindIndex(v => v.Equals(nodeTemp.Name)) < 0) continue;
                waitRmNode.Add(nodeTemp);
            }
            // Removal is deferred until after the index loop, so removing children does not shift
            // the indices still being scanned.
            waitRmNode.ForEach(v => groupData.RemoveChild(v));
            _view.SceneData = groupData;
        }

        /// <summary>
        /// 用于更新或添加图层节点到场景中 节点可能已经存在或不存在
        /// </summary>
        /// <param name="rootData"></param>
        /// <param name="waitNode"></param>
        /// <param name="layer"></param>
        private void UpdateGroupData(ref Group rootData, ref List<Node> waitNode, Entity.IOsgLayer layer)
        {
            // A layer with a blank name or no node is dropped entirely: it is neither attached nor
            // registered.
            if (string.IsNullOrWhiteSpace(layer.Name) || layer.CurrentNode == null) return;
            // Render state and child switches are applied before the node is attached, so it
            // appears already configured.
            UpdateModelLayerTile(ref layer);
            bool sign = false;
            for (uint i = 0; i < rootData.NumChildren; i++)
            {
                // Finds the first root child whose name equals the layer name and swaps the
                // layer's node in its place.
                if (!rootData.GetChild(i).Name.Equals(layer.Name)) continue;
                rootData.ReplaceChild(rootData.GetChild(i), layer.CurrentNode);
                sign = true;
                break;
            }
            // When no root child matched, the node is queued for the caller to append after the
            // whole batch.
            if (!sign) waitNode.Add(layer.CurrentNode);
            // Clearing the pending list means a later ShowOrHideLayer treats the layer as
            // show-all.
            layer.WaitLoadNodesName = null;
            layer.Visible = true;
            //添加或替换_layers的数据
            if (_layers.ContainsKey(layer.Name))
            {
                _layers[layer.Name] = layer;
            }
            else
                _layers.Add(layer.Name, layer);
        }
        /// <summary>
        /// 更新当前的的layer的渲染方式与显示的子节点
        /// </summary>
        /// <param name="osgLayer"></param>
        /// <returns></returns>
        private Entity.IOsgLayer UpdateModelLayerTile(ref Entity.IOsgLayer osgLayer)
        {
            //非模型图层不处理
            if (!(osgLayer is Entity.ModelLayer)) return osgLayer;
            // A model with fewer than two children gets wireframe and texture applied to its whole
            // node. Hiding textures also switches the whole view to HEADLIGHT and showing them
            // switches it to NO_LIGHT, so with several model layers the last one processed decides
            // the lighting.
            if (osgLayer.CurrentNode.NumChildren < 2)
            {
                osgLayer.CurrentNode.WireframeMode(osgLayer.ShowLine);
                _view.lightingMode = osgLayer.HideTexture ? View.LightingMode.HEADLIGHT : View.LightingMode.NO_LIGHT;
                osgLayer.CurrentNode.TextureMode(osgLayer.HideTexture);
            }
            else
            {
                for (uint i = 0; i < osgLayer.CurrentNode.NumChildren; i++)
                {
                    string name = osgLayer.CurrentNode.GetChild(i).Name;
                    bool isOn = osgLayer.CurrentNode.GetValue(i);
                    // A child should be on when no pending list exists or when its name is in the
                    // list. For example, with children A and B and a list {A}, A is switched on
                    // and B off. Only switches whose state differs are changed.
                    bool needOn = osgLayer.WaitLoadNodesName == null || osgLayer.WaitLoadNodesName.Contains(name);
                    if (needOn && !isOn)
                    {
                        osgLayer.CurrentNode.SetValue(i, true);
                    }
                    else if (!needOn & isOn)
                    {
                        osgLayer.CurrentNode.SetValue(i, false);
                    }
                }
                osgLayer.CurrentNode.WireframeMode(osgLayer.ShowLine);
                osgLayer.CurrentNode.TextureMode(osgLayer.HideTexture);
                _view.lightingMode = osgLayer.HideTexture ? View.LightingMode.HEADLIGHT : View.LightingMode.NO_LIGHT;
                // The layer's node is replaced with the node TextureMode returns, so later code
                // works on that returned node.
                osgLayer.CurrentNode = osgLayer.CurrentNode.TextureMode(osgLayer.HideTexture);
            }
            return osgLayer;
        }
        /// <summary>
        /// 记载数据
        /// </summary>
        /// <typeparam name="T">类型可为string[+IEnumerable]<paramref name="() => string[]"/>，[KeyValuePair{string, string}][+IEnumerable]<paramref name="() => KeyValuePair{string, string}[]"/></typeparam>
        /// <param name="path"></param>
        public List<Entity.IOsgLayer> LoadData<T>(IEnumerable<T> datas, bool clearAll = false, bool zoomTo = true)
        {
            // Only exactly string or KeyValuePair<string, string> is accepted. Any other type
            // throws before the scene or the splash form is touched.
            if (typeof(T) != typeof(string) && typeof(T) != typeof(KeyValuePair<string, string>)) throw new Exception($"Scene.LoadData方法不支持参数类型{typeof(T)}");
            List<Entity.IOsgLayer> lst = new List<Entity.IOsgLayer>();
            // With clearAll, every registered layer and the view content are removed before
            // anything loads, even if loading later fails.
            if (clearAll) ClearLayers();
            List<string> nameMark = new List<string>();
            try
            {
                // The loading form stays open for the whole batch, and the finally block closes
                // it.
                DevExpress.XtraSplashScreen.SplashScreenManager.ShowForm(typeof(Frame.UI.FrmLoading));
                foreach (var item in datas)
                {
                    string path;
                    string key;
                    if (typeof(T) == typeof(string))
                    {
                        // A plain string is used as the source path, and its file name without
                        // extension becomes the layer name. For example, "d/model.osgb" gives
                        // "model".
                        key = item as string;
                        path = "";
                    }
                    else
                    {
                        // For a pair, Key is the source passed to CreateOsgLayerFormPath and
                        // Value, when not blank, is used directly as the layer name.
                        var t = (KeyValuePair<string, string>)Convert.ChangeType(item, typeof(KeyValuePair<string, string>));
                        path = t.Value;
                        key = t.Key;
                    }
                    string name = string.IsNullOrWhiteSpace(path) ? System.IO.Path.GetFileNameWithoutExtension(key) : path;
                    string tempName = name;
                    DevExpress.XtraSplashScreen.SplashScreenManager.Default.SetWaitFormCaption("正在加载数据:" + name);
                    DevExpress.XtraSplashScreen.SplashScreenManager.Default.SetWaitFormDescription("请稍候...... ");
                    Entity.IOsgLayer osgLayer = null;
                    //从已存在的图层集合中查询该路径的数据
                    if (!string.IsNullOrWhiteSpace(path) && ContainsLayer(name))
                    {
                        //取出该对象控制显示
                        osgLayer = GetLayer(name);
                        // A named pair that matches a registered layer reuses that layer instead
                        // of reloading it. Clearing its pending list makes ShowOrHideLayer turn
                        // all of its children on.
                        osgLayer.WaitLoadNodesName = null;
                        ShowOrHideLayer(name);
                    }
                    else
                    {
                        //主场景不存在时候判断名称是否冲突，冲突重命名
                        if (string.IsNullOrWhiteSpace(path))
                        {
                            // Suffixes are built from the original name each time. If "model" is
                            // taken, the candidates run "model_1", then "model_2", and never
                            // "model_1_1".
                            int num = 1;
                            while (nameMark.Contains(name) || IsLoadDataListEvent?.Invoke(name) == true)
                            {
                                name = $"{tempName}_{num}";
                                num++;
                            }
                        }
                        // Tracks every name used in this call so later items in the same batch
                        // cannot reuse it. Named pairs are never renamed.
                        nameMark.Add(name);
                        //1.加载最原始的主节点到场景中
                        osgLayer = Entity.OsgLayerCollection.CreateOsgLayerFormPath(key, name, null, (s) =>
                        {
                            DevExpress.XtraSplashScreen.SplashScreenManager.Default.SetWaitFormDescription(s);
                        });
                    }
                    lst.Add(osgLayer);
                    DevExpress.XtraSplashScreen.SplashScreenManager.Default.SetWaitFormCaption("正在读取下一个数据");
                    DevExpress.XtraSplashScreen.SplashScreenManager.Default.SetWaitFormDescription("请稍候...... ");
                }
                // All collected layers are attached in one batch, which also registers them and
                // applies model render state.
                LoadOrUpdateLayer(lst);
                // Frames only the first loaded layer, with no child target and no highlight.
                if (zoomTo && lst.Count > 0) ZoomToLayer(lst[0].Name, "", false);
            }
            finally
            {
                // Runs even when loading throws, so the form does not stay open after an error.
                if (DevExpress.XtraSplashScreen.SplashScreenManager.Default != null) DevExpress.XtraSplashScreen.SplashScreenManager.CloseForm(true);
            }
            return lst;
        }
        #endregion

        #endregion

        #region ZOOM TO IN SCENE
        /// <summary>
        /// 聚焦场景指定的图层节点
        /// </summary>
        /// <param name="layerName">指定图层名称</param>
        /// <param name="zoomToChildName">要聚焦的子节点(仅用于模型图层)</param> 
        /// <param name="higlight">高亮聚焦节点</param> 
        /// <param name="defaultScaleDistanceByMarkLayer">根据标记图层计算聚焦法相量的缩放因子</param> 
        public void ZoomToLayer(string layerName, string zoomToChildName = "", bool higlight = true, float defaultScaleDistanceByMarkLayer = 2f)
        {
            // Unknown or blank layer names leave the camera unchanged.
            if (!ContainsLayer(layerName)) return;
            Node CurrentNode = null;
            // A child target is only honoured for model layers. Every other case frames the
            // layer's whole node.
            if (!string.IsNullOrWhiteSpace(zoomToChildName) && GetLayer(layerName) is Entity.ModelLayer childLayer)
            {
                // If the layer has no node, it is loaded again from FilePath and stored back on
                // the layer before use.
                var child = childLayer.CurrentNode ?? Entity.OsgLayerCollection.CreateOsgLayerFormPath(childLayer.FilePath).CurrentNode;
                childLayer.CurrentNode = child;
                // A single-child model frames the whole layer node, whatever child name was asked
                // for.
                if (child.NumChildren < 2) CurrentNode = GetLayer(layerName).CurrentNode;
                else for (uint i = 0; i < childLayer.CurrentNode.NumChildren; i++)
                    {
                        string name = childLayer.CurrentNode.GetChild(i).Name;
                        // Looks for an exact name match among direct children only. If none
                        // matches, the method returns at the null check without moving the camera.
                        if (!zoomToChildName.Equals(name)) continue;
                        CurrentNode = child.GetChild(i);
                        break;
                    }

                if (CurrentNode == null) return;
            }
            else CurrentNode = GetLayer(layerName).CurrentNode;
            BoundingSpheref bound = null;
            // Mark layers are framed from straight above (+Z) at a fixed distance set by
            // defaultScaleDistanceByMarkLayer around the bound's center, and a stored Bound is
            // preferred over computing one. All other layers go through the node overload, viewing
            // from direction (1,0,1).
            if (GetLayer(layerName) is Entity.MarkLayer layer)
            {
                if (layer.Bound == null)
                {
                    bound = CurrentNode.ComputeBound();
                }
                else bound = layer.Bound;
                ZoomTo(new BoundingSpheref(bound.Center, defaultScaleDistanceByMarkLayer), new Vec3d(0, 0, 1));
            }
            else
            {
                ZoomTo(CurrentNode, new Vec3d(1, 0, 1));
            }
            // bound is only set in the mark-layer branch, so highlighting happens only for mark
            // layers. A model layer is never highlighted here, even with higlight true.
            if (bound == null) return;
            if (higlight) HighlightLayer(layerName);
        }
        /// <summary>
        /// 聚焦场景指定的经纬度坐标
        /// </summary>
        /// <param name="x">经度</param>
        /// <param name="y">纬度</param>
        /// <param name="z">高度</param>
        /// <param name="distance">聚焦距离</param>
        public void ZoomToPosition(double x, double y, double z, double distance)
        {
            // Coordinates are narrowed to float, and the camera sits distance units above the
            // point along +Z.
            ZoomTo(new BoundingSpheref(new Vec3f((float)x, (float)y, (float)z), (float)distance), new Vec3d(0, 0, 1));
        }
        /// <summary>
        /// 通过计算节点中心获取坐标聚焦
        /// </summary>
        /// <param name="bound">中心点和缩放因子</param>
        /// <param name="viewDirection">观察方向</param>
        private void ZoomTo(BoundingSpheref bound, Vec3d viewDirection)
        {
            // Returns without effect for any manipulator that is not an OrbitManipulator.
            var manip = _view.GetCameraManipulator();
            OrbitManipulator orbitManip = manip as OrbitManipulator;
            if (orbitManip == null) return;
            var cent = new Vec3d(bound.Center.X, bound.Center.Y, bound.Center.Z);
            Vec3d up = new Vec3d(0, 0, 1);
            double scaleD = bound.Radius;
            /*
             * eye:相机位置放置位置（相对于视点的放置）
             * center: 是被拍摄的视角的位置（物体位置）
             * up:向上的向量
             * 注意三者的位置是有关联关系的
             * 视点 ev = eye - center;
             * 视角方位变化是 unitv = view/view.length()
             * 视距是 view.length
             */
            var eye = cent + viewDirection * scaleD;
            orbitManip.SetTransformation(eye, cent, up);
        }
        public void UpdataViewDistance(float distance)
        {
        }
        /// <summary>
        /// 通过场景节点计算节点中心获取坐标聚焦
        /// </summary>
        /// <param name="node">场景节点</param>
        /// <param name="viewDirection">观察方向</param>
        private void ZoomTo(Node node, Vec3d viewDirection)
        {
            var manip = _view.GetCameraManipulator();
            OrbitManipulator orbitManip = manip as OrbitManipulator;
            if (orbitManip == null) return;
            var bound = node.ComputeBound();
            var cent = new Vec3d(bound.Center.X, bound.Center.Y, bound.Center.Z);
            Vec3d up = new Vec3d(0, 0, 1);
            // Standing off at five times the bounding radius keeps the whole node in view. With
            // direction (1,0,1) and a radius of 10, the eye sits at center+(50,0,50), about 70.7
            // units away.
            double scaleD = bound.Radius * 5;
            /*
             * eye:相机位置放置位置（相对于视点的放置）
             * center: 是被拍摄的视角的位置（物体位置）
             * up:向上的向量
             * 注意三者的位置是有关联关系的
             * 视点 ev = eye - center;
             * 视角方位变化是 unitv = view/view.length()
             * 视距是 view.length
             */
            var eye = cent + viewDirection * scaleD;
            orbitManip.SetTransformation(eye, cent, up);
        }
        /// <summary>
        /// 图层高亮
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="clearOther"></param>
        private void HighlightLayer(string nodeName, bool clearOther = true)
        {
            // Clearing unwraps every Outline child of every loaded layer by putting the Outline's
            // first child back in its place. This undoes the wrapping done further down.
            if (clearOther)
            {//1.清除所有已经高亮的图层
                var lst = GetLayers(l => l.Value.CurrentNode != null);
                foreach (var item in lst)
                {
                    foreach (var node in item.Value.CurrentNode.GetChildren())
                    {
                        if (!(node is Outline outline)) continue;
                        item.Value.CurrentNode.ReplaceChild(node, outline.GetChild(0));
                    }
                    //2.清除所有标记图层的高亮状态
                    if (item.Value is Entity.MarkLayer markLayer)
                    {
                        (((markLayer.CurrentNode.GetChild(0) as Osg.AutoTransform)
                            .GetChild(1) as Osg.Switch)).SetAllChildrenOff();
                    }
                }
            }
            //3.高亮指定图层
            if (!ContainsLayer(nodeName)) return;
            // Nothing is highlighted for an unknown layer or a layer without a node, though any
            // clearing has already happened.
            var layer = GetLayer(nodeName);
            if (layer.CurrentNode == null) return;
            // For a mark layer, the AutoTransform is read at child 0 before the loop below wraps
            // that child in an Outline, otherwise the cast would not find it.
            var enumChildeNode = layer.CurrentNode.GetChildren().GetEnumerator();
            if (layer is Entity.MarkLayer)
            {
                var atNode = layer.CurrentNode.GetChild(0) as Osg.AutoTransform;
                ((atNode.GetChild(1) as Osg.Switch)).SetAllChildrenOn();
            }
            // Every direct child of the layer node is wrapped in a new Outline with a fixed color
            // and a width of 5.
            while (enumChildeNode.MoveNext())
            {
                Outline outline = new Outline();
                outline.Color = new Vec4f(0, 0.635294f, 0.898039f, 1);
                outline.Width = 5;
                outline.AddChild(enumChildeNode.Current);
                layer.CurrentNode.ReplaceChild(enumChildeNode.Current, outline);
            }
        }
        #endregion

        #region 显示相关
        #region 俯仰旋转视屏
        public void ToTopView()
        {
            var manip = _view.GetCameraManipulator();
            OrbitManipulator orbitManip = manip as OrbitManipulator;
            if (orbitManip == null) return;
            Vec3d eye = default(Vec3d), center = default(Vec3d), up = default(Vec3d);
            Vec3d viewDirection = new Vec3d(0, 0, 1);
            orbitManip.GetTransformation(ref eye, ref center, ref up);
            // Standard views keep the current orbit center and distance and change only the
            // direction. Up stays +Z, except for the top and bottom views.
            double d = orbitManip.Distance;
            eye = center + viewDirection * d;
            // Looking straight down along Z, up is taken as +Y so it is not parallel to the
            // view direction.
            up = new Vec3d(0, 1, 0);
            orbitManip.SetTransformation(eye, center, up);
        }

        /// <summary>
        /// Same steps as ToTopView but with the eye below the center (-Z). Up is +Y because the
        /// view runs along Z.
        /// </summary>
        public void ToBottomView()
        {
            var manip = _view.GetCameraManipulator();
            OrbitManipulator orbitManip = manip as OrbitManipulator;
            if (orbitManip == null) return;
            Vec3d eye = default(Vec3d), center = default(Vec3d), up = default(Vec3d);
            Vec3d viewDirection = new Vec3d(0, 0, -1);
            orbitManip.GetTransformation(ref eye, ref center, ref up);
            double d = orbitManip.Distance;
            eye = center + viewDirection * d;
            up = new Vec3d(0, 1, 0);
            orbitManip.SetTransformation(eye, center, up);
        }
        /// <summary>
        /// Same steps as ToTopView with the eye on the +X side of the center and up +Z.
        /// </summary>
        public void ToLeftView()
        {
            var manip = _view.GetCameraManipulator();
            OrbitManipulator orbitManip = manip as OrbitManipulator;
            if (orbitManip == null) return;
            Vec3d eye = default(Vec3d), center = default(Vec3d), up = default(Vec3d);
            Vec3d viewDirection = new Vec3d(1, 0, 0);
            orbitManip.GetTransformation(ref eye, ref center, ref up);
            double d = orbitManip.Distance;
            eye = center + viewDirection * d;
            up = new Vec3d(0, 0, 1);
            orbitManip.SetTransformation(eye, center, up);
        }

        /// <summary>
        /// Same steps as ToTopView with the eye on the -X side of the center and up +Z.
        /// </summary>
        public void ToRightView()
        {
            var manip = _view.GetCameraManipulator();
            OrbitManipulator orbitManip = manip as OrbitManipulator;
            if (orbitManip == null) return;
            Vec3d eye = default(Vec3d), center = default(Vec3d), up = default(Vec3d);
            Vec3d viewDirection = new Vec3d(-1, 0, 0);
            orbitManip.GetTransformation(ref eye, ref center, ref up);
            double d = orbitManip.Distance;
            eye = center + viewDirection * d;
            up = new Vec3d(0, 0, 1);
            orbitManip.SetTransformation(eye, center, up);
        }

        /// <summary>
        /// Same steps as ToTopView with the eye on the +Y side of the center and up +Z.
        /// </summary>
        public void ToFrontView()
        {
            var manip = _view.GetCameraManipulator();
            OrbitManipulator orbitManip = manip as OrbitManipulator;
            if (orbitManip == null) return;
            Vec3d eye = default(Vec3d), center = default(Vec3d), up = default(Vec3d);
            Vec3d viewDirection = new Vec3d(0, 1, 0);
            orbitManip.GetTransformation(ref eye, ref center, ref up);
            double d = orbitManip.Distance;
            eye = center + viewDirection * d;
            up = new Vec3d(0, 0, 1);
            orbitManip.SetTransformation(eye, center, up);
        }

        /// <summary>
        /// Same steps as ToTopView with the eye on the -Y side of the center and up +Z.
        /// </summary>
        public void ToBackView()
        {
            var manip = _view.GetCameraManipulator();
            OrbitManipulator orbitManip = manip as OrbitManipulator;
            if (orbitManip == null) return;
            Vec3d eye = default(Vec3d), center = default(Vec3d), up = default(Vec3d);
            Vec3d viewDirection = new Vec3d(0, -1, 0);
            orbitManip.GetTransformation(ref eye, ref center, ref up);
            double d = orbitManip.Distance;
            eye = center + viewDirection * d;
            up = new Vec3d(0, 0, 1);
            orbitManip.SetTransformation(eye, center, up);
        }

        public void ShowModelOrChildNodeBoundingBox(string name, string path, List<string> showChildNodeName, List<string> hideChildNodeName)
        {
            // Null lists are treated as empty, so callers may pass only the show list or only the
            // hide list.
            showChildNodeName = showChildNodeName ?? new List<string>();
            hideChildNodeName = hideChildNodeName ?? new List<string>();
            // An existing layer with this name that is not a model layer is left alone.
            if (ContainsLayer(name) && !(GetLayer(name) is Entity.ModelLayer)) return;
            Entity.ModelLayer modelLayer;
            if (ContainsLayer(name))
            {
                modelLayer = (Entity.ModelLayer)GetLayer(name);
            }
            else
            {
                // An unregistered model is created from path only to read its nodes. It is not
                // registered or attached.
                var layer = Entity.OsgLayerCollection.CreateOsgLayerFormPath(path, name);
                if (!(layer is Entity.ModelLayer)) return;
                modelLayer = layer as Entity.ModelLayer;
            }
            var child = modelLayer.CurrentNode ?? Entity.OsgLayerCollection.CreateOsgLayerFormPath(path, name).CurrentNode;
            if (child.NumChildren < 2)
            {
                // Box layers are named from path, name and a fixed suffix. For example, path
                // "a.osgb" and name "m" give "a.osgb_m_boundingBox". For a single-child model, the
                // show and hide lists are checked for the model name itself.
                string strName = path + "_" + name + "_boundingBox";
                if (showChildNodeName.Contains(name))
                {
                    var source = modelLayer.CurrentNode;
                    if (source == null) return;
                    var n = source.GetBoundingBox(2, Color.Green);
                    n.Name = strName;
                    // An existing box layer is kept as it is rather than rebuilt.
                    if (ContainsLayer(strName)) return;
                    Osg.Switch sw = new Osg.Switch();
                    sw.AddChild(n);
                    sw.Name = strName;
                    var l = new Entity.MarkLayer(strName, sw);
                    LoadOrUpdateLayer(new List<Entity.IOsgLayer>() { l });
                }
                if (hideChildNodeName.Contains(name))
                {
                    // If the name is in both lists, the box is added and then removed again in
                    // this branch.
                    RemoveLayers(new List<string>() { strName });
                }
            }
            else
            {
                // In the multi-child branch, removals run before additions. A child named in both
                // lists therefore ends with its box shown, which is the opposite of the
                // single-child case.
                List<string> rmNames = new List<string>();
                List<Entity.IOsgLayer> lst = new List<Entity.IOsgLayer>();
                for (uint i = 0; i < child.NumChildren; i++)
                {
                    var childNode = child.GetChild(i);
                    string strName = path + "_" + childNode.Name + "_boundingBox";
                    if (showChildNodeName.Contains(childNode.Name))
                    {
                        // This continue also skips the hide check, so an existing box whose child
                        // is named in both lists is kept.
                        if (ContainsLayer(strName)) continue;
                        var n = childNode.GetBoundingBox(2, Color.Green);
                        n.Name = strName;
                        Osg.Switch sw = new Osg.Switch();
                        sw.AddChild(n);
                        sw.Name = strName;
                        var l = new Entity.MarkLayer(strName, sw);
                        lst.Add(l);
                    }
                    if (hideChildNodeName.Contains(childNode.Name))
                    {
                        rmNames.Add(strName);
                    }
                }
                RemoveLayers(rmNames);
                LoadOrUpdateLayer(lst);
            }
        }

        public void SwitchWireframeMode()
        {
            List<Entity.IOsgLayer> layers = new List<Entity.IOsgLayer>();
            foreach (var dd in GetLayers(v => v.Value is Entity.ModelLayer))
            {
                Entity.ModelLayer md = (Entity.ModelLayer)dd.Value;
                // Copies each model layer with the same node and pending child list, but with
                // ShowLine flipped. Reloading the copies replaces the registry entries and root
                // children that have the same name.
                var ml = new Entity.ModelLayer(md.Name, md.FilePath, md.CurrentNode, md.WaitLoadNodesName, 1);
                ml.ShowLine = !md.ShowLine;
                ml.HideTexture = md.HideTexture;
                layers.Add(ml);
            }
            LoadOrUpdateLayer(layers);
        }
        public void SwitchTextureVisible()
        {
            List<Entity.IOsgLayer> layers = new List<Entity.IOsgLayer>();
            foreach (var dd in GetLayers(v => v.Value is Entity.ModelLayer))
            {
                Entity.ModelLayer md = (Entity.ModelLayer)dd.Value;
                // Works like SwitchWireframeMode, but flips HideTexture instead. Through
                // UpdateModelLayerTile this also switches the view's lighting between HEADLIGHT
                // and NO_LIGHT.
                var ml = new Entity.ModelLayer(md.Name, md.FilePath, md.CurrentNode, md.WaitLoadNodesName, 1);
                ml.HideTexture = !md.HideTexture;
                ml.ShowLine = md.ShowLine;
                layers.Add(ml);
            }
            LoadOrUpdateLayer(layers);
        }
        #endregion
        #endregion

        #region  鼠标交互信息显示
        #region 鼠标坐标经纬度
        public bool ComputeIntersections(float x, float y, out List<LineSegmentIntersector.Intersection> intersections)
        {
            // Forwards a window-coordinate pick to the view, which fills the intersection list and
            // reports the result.
            return _view.ComputeIntersections(x, y, out intersections);
        }
        #endregion

        #region 图形选择拾取图形
        /// <summary>
        /// 通过鼠标按下/释放的矩形区域框大小拾取指定区域的所有图形信息
        /// </summary>
        /// <param name="xMin"></param>
        /// <param name="xMax"></param>
        /// <param name="yMin"></param>
        /// <param name="yMax"></param>
        /// <param name="intersections"></param>
        /// <returns></returns>
        public bool ComputeIntersectionsPolytoope(float xMin, float xMax, float yMin, float yMax, GUIActionAdapter aa, out List<Node> intersections)
        {
            // Forwards the rectangle bounds and the action adapter to the view's polytope pick,
            // which returns the nodes it hits.
            return _view.CompureIntersectionsPolytope(xMin, xMax, yMin, yMax, aa, out intersections);
        }

        #endregion
        #endregion
        #endregion
        #endregion
    }
}
