/*
 * Shows a set of CAD drawing entities as a tree grouped by layer, with a property grid for the
 * entity that is picked. LoadAttribute records each new id in SelectedDic, keyed by the ObjectId
 * text. It appends a layer row at the top level, an entity row under it, and, for block
 * references, member rows under the entity row. A row click looks up the row text in SelectedDic
 * and shows that object's properties; a double click on an entity row also raises
 * ZoomToEntityEvent. ClearAttributes removes all ids, or only the given ones, from the tree and
 * the dictionary. Closing the form sets SelectedDic to null, and after that LoadAttribute and
 * ClearAttributes do nothing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DRAMELIO.RT.CAD.CADExtension;
using Teigha.Colors;
using Teigha.DatabaseServices;
using Teigha.Geometry;
using Teigha.Runtime;

namespace DRAMELIO.RT.CAD
{
    /// <summary>
    /// 属性窗口
    /// </summary>
    public class FrmAttribute : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// The only raise, in the row click handler, passes just the collection, so scale keeps its
        /// default of 0.0.
        /// </summary>
        public delegate void ZoomToEntity(ObjectIdCollection objectIds, double scale = 0.0);
        /// <summary>
        /// 获取或设置选中对象的字典
        /// </summary>
        Dictionary<string, ObjectId> SelectedDic { get; set; }
        /// <summary>
        /// 选中对象
        /// </summary>
        ObjectId Selected { get; set; }
        /// <summary>
        /// 缩放至实体委托事件
        /// </summary>
        public event ZoomToEntity ZoomToEntityEvent;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// 构造函数
        /// </summary>
        public FrmAttribute()
        {
            // This must run before the handler is attached to treeList1, because
            // InitializeComponent is what creates treeList1.
            InitializeComponent();
            this.SelectedDic = new Dictionary<string, ObjectId>();
            // The icon is taken from the running executable's file, not from a resource of this
            // form.
            this.Icon = System.Drawing.Icon.ExtractAssociatedIcon(System.Windows.Forms.Application.ExecutablePath);
            this.FormClosed += FrmAttribute_FormClosed;
            treeList1.RowClick += TreeListCtr_RowClick;
        }

        /// <summary>
        /// 窗体关闭时
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmAttribute_FormClosed(object sender, FormClosedEventArgs e)
        {
            // A null dictionary makes LoadAttribute and ClearAttributes return at their null
            // checks.
            this.SelectedDic = null;
        }

        /// <summary>
        /// 加载属性
        /// </summary>
        /// <param name="objectColl"></param>
        public void LoadAttribute(ObjectIdCollection objectColl)
        {
            // A null or empty collection changes nothing, and the tree and grid keep their current
            // contents.
            if (objectColl != null && objectColl.Count >= 1 && this.SelectedDic != null)
            {
                foreach (ObjectId objectId in objectColl)
                {
                    // Keys are ObjectId text, so an id already listed is skipped, including one
                    // that was added earlier as a block member.
                    if (!this.SelectedDic.ContainsKey(objectId.ToString()))
                    {
                        if (objectId.IsErased) { continue; }
                        // The id is recorded before it is opened, so an id that does not open as
                        // an Entity stays in the dictionary but gets no tree row.
                        this.SelectedDic.Add(objectId.ToString(), objectId);
                        Entity entity = objectId.ReadObjectId(OpenMode.ForRead, false, true) as Entity;
                        if (entity == null)
                        {
                            continue;
                        }
                        // The index is that of the top-level row whose text equals the layer name,
                        // or -1 when there is none.
                        int index = this.TreeListContainsLayer(entity.Layer);
                        // A parent of -1 puts a new layer row at the top level; an existing layer
                        // row is reused, so each layer appears once.
                        TreeListNode node = index >= 0 ? treeList1.Nodes[index] : treeList1.AppendNode(new object[] { entity.Layer }, -1);
                        TreeListNode newNode = treeList1.AppendNode(new object[] { objectId.ToString() }, node);
                        // The runtime type name is compared exactly, so only objects whose own
                        // class is BlockReference get member rows.
                        if (entity.GetType().Name.Equals("BlockReference"))
                        {
                            BlockReference blockReference = entity as BlockReference;
                            var blockIds = objectId.ReadBlockReference();
                            foreach (var blockId in blockIds)
                            {
                                // A member id that is already present is skipped, so each id gets
                                // at most one row in the tree.
                                if (this.SelectedDic.ContainsKey(blockId.ToString()))
                                {
                                    continue;
                                }
                                this.SelectedDic.Add(blockId.ToString(), blockId);
                                treeList1.AppendNode(new object[] { blockId.ToString() }, newNode);
                            }
                            blockReference.Dispose();
                        }
                        entity.Dispose();
                    }
                }
                // The first id of the input is shown even when it was skipped above as erased or
                // already present.
                this.Selected = objectColl[0];
                this.ShowAttribute(objectColl[0]);
                // All rows are expanded, so the member rows under block references are visible
                // too.
                this.ExpandTreeList();
                this.Invalidate();
            }
        }

        /// <summary>
        /// 显示选中对象的属性
        /// </summary>
        /// <param name="objectId"></param>
        private void ShowAttribute(ObjectId objectId)
        {
            var list = objectId.EntityAttributes();
            // FindIndex gives -1 when no attribute has the display name 坐标, and a null list yields
            // 0.
            int ent = list == null ? 0 : list.FindIndex(attr => attr.DisplayName == "坐标");
            if (ent > 0)
            {
                list.RemoveAt(ent);
            }
            // Each call builds a new adapter over the list and hands it to the grid.
            propertyGridControl1.SelectedObject = new PropertyGridAdapterCAD(list);
            this.Selected = objectId;
        }

        /// <summary>
        /// treeListCtr点击事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TreeListCtr_RowClick(object sender, RowClickEventArgs e)
        {
            // Layer rows hold layer names, not ObjectId text, so clicking a layer row usually
            // stops at the key check that follows.
            string layerName = treeList1.Selection[0].GetDisplayText(0);
            if (layerName == null)
                return;
            if (!this.SelectedDic.ContainsKey(layerName))
                return;
            this.Selected = this.SelectedDic[layerName];
            this.ShowAttribute(this.Selected);
            // Level 1 rows are the entity rows directly under layer rows. Block member rows sit at
            // level 2 and only show their properties, even on a double click.
            if (treeList1.FocusedNode.Level == 1 && e.Clicks == 2)
            {
                //双击缩放至实体
                if (this.ZoomToEntityEvent == null)
                    return;
                // The collection holds only the clicked id, and the event is raised without a
                // scale.
                ObjectIdCollection collection = new ObjectIdCollection();
                collection.Add(this.Selected);
                this.ZoomToEntityEvent(collection);
            }
        }

        /// <summary>
        /// 清空属性窗口
        /// </summary>
        /// <param name="objectIds"></param>
        public void ClearAttributes(ObjectIdCollection objectIds = null)
        {
            // After the form has closed, nothing is cleared.
            if (this.SelectedDic == null)
                return;
            // With no ids given, the tree, the grid, the selection and the dictionary are all
            // reset.
            if (objectIds == null)
            {
                this.treeList1.ClearNodes();
                this.propertyGridControl1.SelectedObject = null;
                // A default ObjectId is the null id, so Selected no longer points at any entity.
                this.Selected = new ObjectId();
                this.SelectedDic?.Clear();
            }
            else
            {
                foreach (ObjectId id in objectIds)
                {
                    // For each id, every top-level layer row is checked, and the entity is opened
                    // again on each pass to read its layer.
                    for (int i = 0; i < treeList1.Nodes.Count; i++)
                    {
                        // An erased id gets no rows removed, but its dictionary key is still
                        // removed after the loop.
                        if (id.IsErased)
                            continue;
                        Entity entity = id.ReadObjectId(OpenMode.ForRead, false, true) as Entity;
                        if (entity == null)
                            continue;
                        string layerName = entity.Layer;
                        entity.Dispose();
                        TreeListNode node = treeList1.Nodes[i];
                        // Only a layer row whose text equals the entity's layer is searched. A
                        // null display text is compared as an empty string.
                        if (!(node.GetDisplayText(0) ?? "").Equals(layerName))
                        {
                            continue;
                        }
                        // With the default tagId true, the search below the layer row looks for
                        // the row whose text is the id's text.
                        this.DeleteTreeNodeByNode(treeList1.Nodes[i], id);
                        // The layer node is removed once no rows remain under it.
                        if (node.Nodes.Count == 0)
                            this.treeList1.Nodes.Remove(node);
                    }
                    // The key is built from the ObjectId itself, as LoadAttribute does.
                    this.SelectedDic.Remove(id.ToString());
                }
                // The grid and Selected are reset even when the shown object was not among the
                // removed ids.
                this.propertyGridControl1.SelectedObject = null;
                this.Selected = new ObjectId();
            }
        }

        /// <summary>
        /// 根据节点递归删除TreeNode的子节点
        /// </summary>
        /// <param name="listNode"></param>
        /// <param name="objectId"></param>
        /// <param name="tagId">是否通过objectId的字符串判断</param>
        private void DeleteTreeNodeByNode(TreeListNode listNode, ObjectId objectId, bool tagId = true)
        {
            // Nothing is done when the tree is empty, the node is null or the id is erased.
            if (!(this.treeList1.Nodes.Count >= 1 && listNode != null) || objectId.IsErased)
                return;
            Entity entity = objectId.ReadObjectId(OpenMode.ForRead, false, true) as Entity;
            if (entity == null)
                return;
            // With tagId false the node text is matched against the entity's layer, which is used
            // for top-level layer nodes; with tagId true it is matched against the ObjectId text.
            string layerName = tagId ? objectId.ToString() : entity.Layer;
            entity.Dispose();
            // On a match, the row and its subtree are removed. Otherwise the search goes down into
            // the children.
            if ((listNode.GetDisplayText(0) ?? "").Equals(layerName))
            {
                Entity obj = objectId.ReadObjectId(OpenMode.ForRead, false, true) as Entity;
                if (obj == null)
                    return;
                // For a block, each member id is also removed from the dictionary through the
                // recursive calls, before the block row, with the member rows under it, is
                // deleted.
                if (obj.GetType().Name.Equals("BlockReference"))
                {
                    BlockReference blockReference = obj as BlockReference;
                    var blockIds = objectId.ReadBlockReference();
                    // Each id inside the block is searched for starting from this same node, and
                    // each is matched by its ObjectId text.
                    foreach (var blockId in blockIds)
                    {
                        this.DeleteTreeNodeByNode(listNode, blockId, true);
                    }
                    blockReference.Dispose();
                }
                // The dictionary entry is removed before the row is deleted, so a later click
                // cannot find the id.
                this.SelectedDic.Remove(objectId.ToString());
                this.treeList1.DeleteNode(listNode);
                obj.Dispose();
            }
            else
            {
                // Example: searching layer row "0" for an id finds no match there, so each entity
                // row under "0" is tried, and the row with the id's text is deleted.
                for (int i = 0; i < listNode.Nodes.Count; i++)
                {
                    this.DeleteTreeNodeByNode(listNode.Nodes[i], objectId);
                }
            }
        }

        /// <summary>
        /// 是否展开树节点
        /// </summary>
        private void ExpandTreeList()
        {
            if (treeList1.Nodes.Count < 1)
                return;
            // ExpandAll on each top-level row also opens every level beneath it.
            for (int i = 0; i < treeList1.Nodes.Count; i++)
            {
                treeList1.Nodes[i].ExpandAll();
            }

        }

        /// <summary>
        /// 是否存在指定层
        /// </summary>
        /// <param name="layerName"></param>
        /// <returns></returns>
        private int TreeListContainsLayer(string layerName)
        {
            // Returns -1 when the tree has no rows or the layer name is null.
            if (treeList1.Nodes.Count < 1 || layerName == null)
                return -1;
            else
            {
                for (int i = 0; i < treeList1.Nodes.Count; i++)
                {
                    // The comparison is case-sensitive, so layers differing only in case get
                    // separate rows.
                    if (layerName.Equals(treeList1.Nodes[i].GetDisplayText(0)))
                    {
                        return i;
                    }
                }
                return -1;
            }
        }

        /// <summary>
        /// Disposes the designer components container when it was created, then the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows 窗体设计器生成的代码

        /// <summary>
        /// 设计器支持所需的方法 - 不要修改
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.treeList1 = new DevExpress.XtraTreeList.TreeList();
            this.treeListColumn2 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.treeListColumn1 = new DevExpress.XtraTreeList.Columns.TreeListColumn();
            this.propertyGridControl1 = new DevExpress.XtraVerticalGrid.PropertyGridControl();
            this.splitContainerControl1 = new DevExpress.XtraEditors.SplitContainerControl();
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.propertyGridControl1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).BeginInit();
            this.splitContainerControl1.SuspendLayout();
            this.SuspendLayout();
            this.treeList1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumn2});
            this.treeList1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeList1.Location = new System.Drawing.Point(0, 0);
            this.treeList1.LookAndFeel.UseDefaultLookAndFeel = false;
            this.treeList1.LookAndFeel.UseWindowsXPTheme = true;
            this.treeList1.Name = "treeList1";
            this.treeList1.OptionsBehavior.Editable = false;
            this.treeList1.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.treeList1.OptionsSelection.EnableAppearanceFocusedRow = false;
            this.treeList1.OptionsView.FocusRectStyle = DevExpress.XtraTreeList.DrawFocusRectStyle.None;
            this.treeList1.OptionsView.ShowColumns = false;
            this.treeList1.OptionsView.ShowHorzLines = false;
            this.treeList1.OptionsView.ShowIndicator = false;
            this.treeList1.Size = new System.Drawing.Size(267, 174);
            this.treeList1.TabIndex = 0;
            // 
            // treeListColumn2
            // 
            this.treeListColumn2.Caption = "treeListColumn2";
            this.treeListColumn2.FieldName = "treeListColumn2";
            this.treeListColumn2.Name = "treeListColumn2";
            this.treeListColumn2.Visible = true;
            this.treeListColumn2.VisibleIndex = 0;
            // 
            // treeListColumn1
            // 
            this.treeListColumn1.Caption = "treeListColumn1";
            this.treeListColumn1.FieldName = "treeListColumn1";
            this.treeListColumn1.Name = "treeListColumn1";
            this.treeListColumn1.Visible = true;
            this.treeListColumn1.VisibleIndex = 0;
            // 
            // propertyGridControl1
            // 
            this.propertyGridControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.propertyGridControl1.Location = new System.Drawing.Point(0, 0);
            this.propertyGridControl1.Name = "propertyGridControl1";
            this.propertyGridControl1.OptionsBehavior.ShowEditorOnMouseUp = true;
            this.propertyGridControl1.Size = new System.Drawing.Size(267, 346);
            this.propertyGridControl1.TabIndex = 1;
            // 
            // splitContainerControl1
            // 
            this.splitContainerControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainerControl1.Horizontal = false;
            this.splitContainerControl1.Location = new System.Drawing.Point(0, 0);
            this.splitContainerControl1.Name = "splitContainerControl1";
            this.splitContainerControl1.Panel1.Controls.Add(this.treeList1);
            this.splitContainerControl1.Panel1.Text = "Panel1";
            this.splitContainerControl1.Panel2.Controls.Add(this.propertyGridControl1);
            this.splitContainerControl1.Panel2.Text = "Panel2";
            this.splitContainerControl1.Size = new System.Drawing.Size(267, 525);
            this.splitContainerControl1.SplitterPosition = 174;
            this.splitContainerControl1.TabIndex = 2;
            this.splitContainerControl1.Text = "splitContainerControl1";
            // 
            // FrmAttribute
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(267, 525);
            this.Controls.Add(this.splitContainerControl1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmAttribute";
            this.Text = "特性";
            ((System.ComponentModel.ISupportInitialize)(this.treeList1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.propertyGridControl1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainerControl1)).EndInit();
            this.splitContainerControl1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraTreeList.TreeList treeList1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn1;
        private DevExpress.XtraVerticalGrid.PropertyGridControl propertyGridControl1;
        private DevExpress.XtraEditors.SplitContainerControl splitContainerControl1;
        private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumn2;
    }
}
