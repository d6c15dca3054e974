/*
 * Builds a quick-select dialog that narrows the CAD view's entities in three stages (drawing
 * range, entity type, attribute value) and pushes the matches into the view's selection. Each
 * stage stores its ObjectIdCollection in FilterResults under "SelectRange", "entityTypeCB" or
 * "valueCB", and each later stage reads the one before it. Changing the range runs RangeSelected
 * and then EntitySelected, and clicking an attribute row rebuilds the value list from the type
 * stage. EntityTypeDicEC and EntityTypeDicCE map lowercase class names to Chinese labels and back.
 * OkBtn_Click compares each candidate's attribute text with the chosen value and either appends to
 * or replaces the view's selection.
 */
using DevExpress.XtraEditors;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using DRAMELIO.RT.CAD.CADExtension;
using Teigha.DatabaseServices;
using System.Windows.Forms;
using DRAMELIO.Frame.Utility.ZhEn;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Columns;

namespace DRAMELIO.RT.CAD
{
    public partial class FrmQuickSelect : DevExpress.XtraEditors.XtraForm
    {

        /// <summary>
        /// Fills both lookup dictionaries from Translate, attaches the handlers and seeds the range
        /// and operator lists. The range list is filled after the handlers are attached, so setting
        /// its SelectedIndex raises the range handlers and fills the type list as the form opens.
        /// </summary>
        public FrmQuickSelect(UcCadView ucCadView)
        {
            InitializeComponent();
            this.UcCadViewControl = ucCadView;
            this.Icon = System.Drawing.Icon.ExtractAssociatedIcon(Application.ExecutablePath);
            this.FilterResults = new Dictionary<string, ObjectIdCollection>();
            this.DisplayColor = new Dictionary<string, Color>();
            this.attributeDisplay = new List<string>() { "图层", "线型", "线宽", "颜色", "文本内容", "文本样式" };
            this.EntityTypeDicEC = new Dictionary<string, string>();
            this.EntityTypeDicCE = new Dictionary<string, string>();
            Translate translate = new Translate();
            // If two translations share an English key or a Chinese label, the first one wins. The
            // ContainsKey guards keep Add from throwing on the duplicate.
            foreach (TranslateData item in translate.translateInfo.Values)
            {
                if (!this.EntityTypeDicEC.ContainsKey(item.En)) { this.EntityTypeDicEC.Add(item.En, item.Zh); }
                if (!this.EntityTypeDicCE.ContainsKey(item.Zh)) { this.EntityTypeDicCE.Add(item.Zh, item.En); }
            }
            // Without a view and a loaded database, no filtering handlers are attached, and only
            // the cancel button does anything.
            if (this.UcCadViewControl != null && this.UcCadViewControl.CadView.Tdatabase != null)
            {
                this.FormClosed += FrmQuickSelect_FormClosed;
                this.selectRangeCB.EditValueChanged += SelectRangeCB_TextChanged;
                this.selectRangeCB.TextChanged += SelectRangeCB_TextChanged;
                this.entityTypeCB.TextChanged += EntityTypeCB_TextChanged;
                this.entityTypeCB.EditValueChanged += EntityTypeCB_TextChanged;
                this.gridView1.RowCellClick += GridView1_RowCellClick;
                this.okBtn.Click += OkBtn_Click;
                this.valueCB.DrawItem += ValueCB_DrawItem;
                this.valueCB.EditValueChanged += ValueCB_EditValueChanged;
            }
            this.cancleBtn.Click += CancleBtn_Click;
            this.selectRangeCB.Properties.Items.AddRange(new object[] { "所有图形", "所选图形" });
            this.selectRangeCB.SelectedIndex = 0;
            this.operatorCB.Properties.Items.AddRange(new object[] { "= 等于", "<> 不等于" });
            this.operatorCB.SelectedIndex = 0;
        }

        /// <summary>
        /// A null attributeDisplay marks the form as closed; Clear checks it and returns early.
        /// </summary>
        private void FrmQuickSelect_FormClosed(object sender, FormClosedEventArgs e)
        {
            this.attributeDisplay = null;
        }

        /// <summary>
        /// The range stage must run first, because EntitySelected needs the "SelectRange" entry
        /// that RangeSelected writes.
        /// </summary>
        private void SelectRangeCB_TextChanged(object sender, EventArgs e)
        {
            RangeSelected();
            EntitySelected();
        }

        private void EntityTypeCB_TextChanged(object sender, EventArgs e)
        {
            EntitySelected();
        }

        /// <summary>
        /// Rebuilds the value choices for the clicked attribute from the type-stage ids. Each case
        /// adds each distinct value once. The ids it visits go into valueCBFilter, which replaces
        /// the "valueCB" entry. Ids that do not open as an Entity are skipped, except in the
        /// text-style case, which never opens the entity. For text content the editor allows free
        /// typing and no candidates are listed. The value list then stays empty, so OkBtn_Click
        /// falls back to the type stage.
        /// </summary>
        private void GridView1_RowCellClick(object sender, RowCellClickEventArgs e)
        {
            this.valueCB.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.valueCB.Properties.Items.Clear();
            this.DisplayColor.Clear();
            this.valueCB.BackColor = Color.White;
            this.valueCB.ForeColor = Color.Black;
            // A fresh collection on each click, so values from a previously clicked attribute
            // never carry over.
            ObjectIdCollection valueCBFilter = new ObjectIdCollection();
            switch (e.CellValue as string)
            {
                case "图层":
                    foreach (ObjectId item in this.FilterResults["entityTypeCB"])
                    {
                        Entity entity = item.ReadObjectId(OpenMode.ForRead, false, true) as Entity;
                        if (entity == null) { continue; }
                        if (!this.valueCB.Properties.Items.Contains(entity.Layer))
                        {
                            this.valueCB.Properties.Items.Add(entity.Layer);
                        }
                        valueCBFilter.Add(item);
                        entity.Dispose();
                    }
                    break;
                case "线型":
                    foreach (ObjectId item in this.FilterResults["entityTypeCB"])
                    {
                        Entity entity = item.ReadObjectId(OpenMode.ForRead, false, true) as Entity;
                        if (entity == null) { continue; }
                        if (!this.valueCB.Properties.Items.Contains(entity.Linetype))
                        {
                            this.valueCB.Properties.Items.Add(entity.Linetype);
                        }
                        valueCBFilter.Add(item);
                        entity.Dispose();
                    }
                    break;
                case "线宽":
                    foreach (ObjectId item in this.FilterResults["entityTypeCB"])
                    {
                        Entity entity = item.ReadObjectId(OpenMode.ForRead, false, true) as Entity;
                        if (entity == null) { continue; }
                        if (!this.valueCB.Properties.Items.Contains(string.Format("{0}", entity.LineWeight)))
                        {
                            this.valueCB.Properties.Items.Add(string.Format("{0}", entity.LineWeight));
                        }
                        valueCBFilter.Add(item);
                        entity.Dispose();
                    }
                    break;
                case "颜色":
                    foreach (ObjectId item in this.FilterResults["entityTypeCB"])
                    {
                        Entity entity = item.ReadObjectId(OpenMode.ForRead, false, true) as Entity;
                        if (entity == null) { continue; }
                        Teigha.Colors.Color color = item.TrueColor(false, false);
                        // BYBLOCK and BYLAYER keep their names; any other colour is shown as its
                        // RGB, e.g. 255,0,0 becomes "(255, 0,0)". This display text differs from
                        // the "R,G,B" form AttributeVerify compares, so DisplayColor keeps the
                        // real colour for converting back at OK.
                        string colorStr = ("BYBLOCK".Equals(string.Format("{0}", color)) || "BYLAYER".Equals(string.Format("{0}", color))) ? string.Format("{0}", color) : string.Format("({0}, {1},{2})", color.ColorValue.R, color.ColorValue.G, color.ColorValue.B);
                        // DisplayColor de-duplicates colours here in place of an Items.Contains
                        // check, and it also supplies the swatch colour for painting.
                        if (!this.DisplayColor.ContainsKey(colorStr))
                        {
                            this.DisplayColor.Add(colorStr, color.ColorValue);
                            this.valueCB.Properties.Items.Add(colorStr);
                        }
                        valueCBFilter.Add(item);
                        entity.Dispose();
                    }
                    this.valueCB.SelectedIndex = 0;
                    break;
                case "文本内容":
                    this.valueCB.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
                    break;
                case "文本样式":
                    foreach (ObjectId item in this.FilterResults["entityTypeCB"])
                    {
                        if (!this.valueCB.Properties.Items.Contains(item.TextStyleName()))
                        {
                            this.valueCB.Properties.Items.Add(item.TextStyleName());
                        }
                        valueCBFilter.Add(item);
                    }
                    break;
                default:
                    break;
            }
            if (this.valueCB.Properties.Items.Count < 0) { return; }
            if (this.FilterResults.ContainsKey("valueCB"))
            {
                this.FilterResults["valueCB"] = valueCBFilter;
                this.valueCB.SelectedIndex = 0;
            }
            else
            {
                this.FilterResults.Add("valueCB", valueCBFilter);
                this.valueCB.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Paints each entry of the value drop-down with its own colour, but only while the focused
        /// grid row is the colour attribute. The entry text is the DisplayColor key. BYBLOCK
        /// entries also get white text.
        /// </summary>
        private void ValueCB_DrawItem(object sender, ListBoxDrawItemEventArgs e)
        {
            if (this.valueCB.Properties.Items.Count < 1) { return; }
            int focusIndex = this.gridView1.GetFocusedDataSourceRowIndex();
            string selectedAttribute = (string)this.gridView1.GetRowCellValue(focusIndex, this.gridView1.Columns[0].FieldName);
            if (!"颜色".Equals(selectedAttribute) || !this.DisplayColor.ContainsKey(string.Format("{0}", e.Item))) { return; }
            System.Drawing.Color color = this.DisplayColor[string.Format("{0}", e.Item)];
            if (string.Format("{0}", e.Item).Equals("BYBLOCK")) {
                e.Appearance.ForeColor = Color.White;
            }
            e.AllowDrawSkinBackground = false;
            e.Appearance.BackColor = color;
        }

        /// <summary>
        /// Repaints the editor itself in the chosen colour, with the same colour-only test as
        /// ValueCB_DrawItem. Plain black on white is restored in GridView1_RowCellClick.
        /// </summary>
        private void ValueCB_EditValueChanged(object sender, EventArgs e)
        {
            if (this.valueCB.Properties.Items.Count < 1) { return; }
            int focusIndex = this.gridView1.GetFocusedDataSourceRowIndex();
            string selectedAttribute = (string)this.gridView1.GetRowCellValue(focusIndex, this.gridView1.Columns[0].FieldName);
            if (!"颜色".Equals(selectedAttribute) || !this.DisplayColor.ContainsKey(string.Format("{0}", this.valueCB.SelectedItem))) { return; }
            Color color = this.DisplayColor[string.Format("{0}", this.valueCB.SelectedItem)];
            if ("BYBLOCK".Equals(string.Format("{0}", this.valueCB.SelectedItem))) {
                this.valueCB.ForeColor = Color.White;
            }
            this.valueCB.BackColor = color;
        }

        /// <summary>
        /// Filters the candidates and sets the view's selection. Example: operator "= 等于", type
        /// label for "line", attribute layer, value "0": an id is kept when its entity class
        /// lowercased is "line" and its Layer is "0". With "&lt;&gt; 不等于", an id is kept when the
        /// class differs or the attribute differs. The type "other" matches any class.
        /// </summary>
        private void OkBtn_Click(object sender, EventArgs e)
        {
            ObjectIdCollection resultIds = new ObjectIdCollection();
            if (!this.FilterResults.ContainsKey("entityTypeCB")) { return; }
            // An empty value list (text content, or no row clicked yet) means the candidates come
            // straight from the type stage.
            ObjectIdCollection outFilter = this.valueCB.Properties.Items.Count < 1 ? this.FilterResults["entityTypeCB"] : this.FilterResults["valueCB"];
            // Labels not found in the reverse map, such as "其它", become "other", which lets the
            // type test below pass for every class.
            string entityType = this.EntityTypeDicCE.ContainsKey(string.Format("{0}", this.entityTypeCB.SelectedItem)) ? this.EntityTypeDicCE[string.Format("{0}", this.entityTypeCB.SelectedItem)] : "other";
            int focusIndex = this.gridView1.GetFocusedDataSourceRowIndex();
            string selectedAttribute = (string)this.gridView1.GetRowCellValue(focusIndex, this.gridView1.Columns[0].FieldName);
            string valueAtt = (string)this.valueCB.SelectedItem;
            // Turns a colour label such as "(255, 0,0)" into "255,0,0", the form AttributeVerify
            // builds for the entity.
            if ("颜色".Equals(selectedAttribute) && this.DisplayColor.ContainsKey(string.Format("{0}", this.valueCB.SelectedItem)))
            {
                System.Drawing.Color color = this.DisplayColor[string.Format("{0}", this.valueCB.SelectedItem)];
                valueAtt = string.Format("{0},{1},{2}", color.R, color.G, color.B);
            }
            string operatorStr = (string)this.operatorCB.SelectedItem;
            bool addSelectBool = this.addSelectCHB.Checked;
            foreach (ObjectId resultId in outFilter)
            {
                Entity resultEntity = resultId.ReadObjectId(OpenMode.ForRead, false, true) as Entity;
                if (resultEntity == null) { continue; }
                // The entity is disposed in both branches once its test is done, whichever way the
                // test goes.
                if ("= 等于".Equals(operatorStr) && ("other".Equals(entityType) || entityType.Equals(resultEntity.GetType().Name.ToLower())) && this.AttributeVerify(resultEntity, selectedAttribute, valueAtt))
                {
                    resultIds.Add(resultId);
                    resultEntity.Dispose();
                }
                else { 
                    if ((!("other".Equals(entityType) || entityType.Equals(resultEntity.GetType().Name.ToLower())) || !this.AttributeVerify(resultEntity, selectedAttribute, valueAtt)) && "<> 不等于".Equals(operatorStr))
                    {
                        resultIds.Add(resultId);
                    }
                    resultEntity.Dispose();
                }
            }
            // The checkbox value goes to SetSelected as its second argument, so the results are
            // either appended to the current selection or replace it.
            if (addSelectBool)
            {
                UcCadViewControl.CadView.SetSelected(resultIds, true, true);
            }
            else UcCadViewControl.CadView.SetSelected(resultIds, false, true);
        }

        private void CancleBtn_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        /// <summary>
        /// Reads the named attribute as text, in the same form the value list uses (lineweight
        /// through "{0}", colour as "R,G,B"), and compares it exactly with value. An unknown
        /// attribute name leaves an empty string, so only an empty value can match.
        /// </summary>
        private bool AttributeVerify(Entity entity, string attributeName, string value)
        {
            string curAttribute = "";
            switch (attributeName)
            {
                case "图层":
                    curAttribute = entity.Layer;
                    break;
                case "线型":
                    curAttribute = entity.Linetype;
                    break;
                case "线宽":
                    curAttribute = string.Format("{0}", entity.LineWeight);
                    break;
                case "颜色":
                    curAttribute = string.Format("{0},{1},{2}", entity.ObjectId.TrueColor(false, false).ColorValue.R, entity.ObjectId.TrueColor(false, false).ColorValue.G, entity.ObjectId.TrueColor(false, false).ColorValue.B);
                    break;
                case "文本内容":
                    curAttribute = entity.ObjectId.TextContent(false, false);
                    break;
                case "文本样式":
                    curAttribute = entity.ObjectId.TextStyleName();
                    break;
                default:
                    break;
            }
            return curAttribute.Equals(value);
        }

        /// <summary>
        /// Reloads the two range options and reselects the first. This raises the range handlers,
        /// so the type list is rebuilt from the drawing as it now stands. It does nothing once the
        /// form has closed.
        /// </summary>
        public void Clear()
        {
            if (this.attributeDisplay == null) { return; }
            this.selectRangeCB.Properties.Items.Clear();
            this.selectRangeCB.Properties.Items.AddRange(new object[] { "所有图形", "所选图形" });
            this.selectRangeCB.SelectedIndex = 0;
        }

        /// <summary>
        /// Resets the value editor and shows the attribute rows. dbtext and mtext get all six rows;
        /// other types get the first four, because Count - 2 drops the two text rows. It then keeps
        /// the range ids that match the chosen type and stores them under "entityTypeCB".
        /// </summary>
        private void EntitySelected()
        {
            if (!this.FilterResults.ContainsKey("SelectRange")) { return; }
            this.valueCB.Properties.Items.Clear();
            this.valueCB.Visible = true;
            this.valueCB.EditValue = "";
            this.valueCB.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.DisableTextEditor;
            this.atttributeDGV.DataSource = new List<string>();
            // With no type chosen, the grid is left empty and the earlier "entityTypeCB" entry
            // stays as it was.
            if (string.IsNullOrWhiteSpace(string.Format("{0}", this.entityTypeCB.SelectedItem))) { return; }
            List<string> curAttributeDiaplay = this.attributeDisplay;
            string entityType = this.EntityTypeDicCE.ContainsKey(string.Format("{0}", this.entityTypeCB.SelectedItem)) ? this.EntityTypeDicCE[string.Format("{0}", this.entityTypeCB.SelectedItem)] : "other";
            if (!"dbtext".Equals(entityType) && !"mtext".Equals(entityType))
            {
                curAttributeDiaplay = this.attributeDisplay.GetRange(0, this.attributeDisplay.Count - 2);
            }
            this.atttributeDGV.DataSource = curAttributeDiaplay;
            this.atttributeDGV.Refresh();
            ObjectIdCollection entityTypeFilter = new ObjectIdCollection();
            foreach (ObjectId item in this.FilterResults["SelectRange"])
            {
                Entity entity = item.ReadObjectId(OpenMode.ForRead, false, true) as Entity;
                if (entity == null) { continue; }
                // For "其它", only entities whose class has no translation are kept, which matches
                // how RangeSelected grouped them.
                if (string.Format("{0}", this.entityTypeCB.SelectedItem).Equals("其它"))
                {
                    if (this.EntityTypeDicEC.ContainsKey(entity.GetType().Name.ToLower()))
                    { continue; }
                    entityTypeFilter.Add(item);
                }
                else {
                    // Example: the label for "line" maps back to "line", and a Line entity's type
                    // name "Line" lowercased equals it.
                    if (!entity.GetType().Name.ToLower().Equals(entityType)) { continue; }
                    entityTypeFilter.Add(item);
                }
            }
            if (this.FilterResults.ContainsKey("entityTypeCB"))
            {
                this.FilterResults["entityTypeCB"] = entityTypeFilter;
            }
            else this.FilterResults.Add("entityTypeCB", entityTypeFilter);
        }

        /// <summary>
        /// Collects the range ids, either from the view's current selection or from
        /// GetObjectIdsByLayer(null, view) for the whole drawing, and lists each translated entity
        /// type once. All untranslated classes share one "其它" entry, added after the loop so that
        /// it always comes last. The ids are stored under "SelectRange".
        /// </summary>
        private void RangeSelected()
        {
            this.entityTypeCB.Properties.Items.Clear();
            this.valueCB.Properties.Items.Clear();
            this.valueCB.Visible = true;
            // EntitySelected runs after this and sets the value editor back to non-editable.
            this.valueCB.Properties.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.Standard;
            ObjectIdCollection selectedRange = new ObjectIdCollection();
            if ("所选图形".Equals(this.selectRangeCB.SelectedItem))
            {
                bool isOther = false;
                ObjectIdCollection selectedIds = this.UcCadViewControl.CadView.Selected;
                for (int i = 0; i < selectedIds.Count; i++)
                {
                    Entity entity = selectedIds[i].ReadObjectId(OpenMode.ForRead, false, true) as Entity;
                    if (entity == null) { continue; }
                    string entityType = this.EntityTypeDicEC.ContainsKey(entity.GetType().Name.ToLower()) ? this.EntityTypeDicEC[entity.GetType().Name.ToLower()] : "其它";
                    if (!this.entityTypeCB.Properties.Items.Contains(entityType))
                    {
                        // Computes the same label as entityType above; "其它" only raises the flag
                        // here, so it is never added in the middle of the list.
                        string entityTypeAdd = this.EntityTypeDicEC.ContainsKey(entity.GetType().Name.ToLower()) ? this.EntityTypeDicEC[entity.GetType().Name.ToLower()] : "其它";
                        if ("其它".Equals(entityTypeAdd)) { isOther = true; }
                        else
                        {
                            this.entityTypeCB.Properties.Items.Add(entityTypeAdd);
                        }
                    }
                    selectedRange.Add(selectedIds[i]);
                    entity.Dispose();
                }
                if (isOther)
                {
                    this.entityTypeCB.Properties.Items.Add("其它");
                }
            }
            if ("所有图形".Equals(this.selectRangeCB.SelectedItem))
            {
                bool isOther = false;
                // Ids are kept even when their type is already listed, so "SelectRange" holds
                // every entity in range.
                ObjectIdCollection allIds = DatabaseExtension.GetObjectIdsByLayer(null, this.UcCadViewControl);
                for (int i = 0; i < allIds.Count; i++)
                {
                    Entity entity = allIds[i].ReadObjectId(OpenMode.ForRead, false, true) as Entity;
                    if (entity == null) { continue; }
                    string entityType = this.EntityTypeDicEC.ContainsKey(entity.GetType().Name.ToLower()) ? this.EntityTypeDicEC[entity.GetType().Name.ToLower()] : "其它";
                    if (!this.entityTypeCB.Properties.Items.Contains(entityType))
                    {
                        string entityTypeAdd = this.EntityTypeDicEC.ContainsKey(entity.GetType().Name.ToLower()) ? this.EntityTypeDicEC[entity.GetType().Name.ToLower()] : "其它";
                        if ("其它".Equals(entityTypeAdd)) { isOther = true; }
                        else
                        {
                            this.entityTypeCB.Properties.Items.Add(entityTypeAdd);
                        }
                    }
                    selectedRange.Add(allIds[i]);
                    entity.Dispose();
                }
                if (isOther)
                {
                    this.entityTypeCB.Properties.Items.Add("其它");
                }
            }
            if (selectedRange.Count < 0) { return; }
            // Choosing the first type raises the type handlers, so EntitySelected may run here as
            // well as from the caller.
            this.entityTypeCB.SelectedIndex = 0;
            if (this.FilterResults.ContainsKey("SelectRange"))
            {
                this.FilterResults["SelectRange"] = selectedRange;
            }
            else this.FilterResults.Add("SelectRange", selectedRange);
        }
    }
}
