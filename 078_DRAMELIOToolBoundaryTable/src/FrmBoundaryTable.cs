/*
 * Builds an adjacency table for a polygon shapefile and writes it to a JSON file. The user picks
 * the input file, a code field, a name field and an output path; losing focus on the input box
 * fills both field lists from the shapefile. The generate button opens the feature class, sizes
 * the progress bar to its feature count and hands it to a background worker. The worker pairs
 * every feature with each other feature whose shape intersects it, then serializes the pairs
 * through WriteJson. IsOperationInProgress disables the generate button from start to completion.
 */
namespace DRAMELIO.Tool.BoundaryTable
{
  public class FrmBoundaryTable : System.Windows.Forms.Form
  {
    /// <summary>
    /// Backing flag for IsOperationInProgress; it is set only through the property so the button
    /// state stays in step.
    /// </summary>
    private bool _IsOperationInProgress;
    private DevExpress.XtraLayout.LayoutControl layoutControl1;
    private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
    private DevExpress.XtraEditors.ButtonEdit btnSHP;
    private DevExpress.XtraEditors.SimpleButton btnNo;
    private DevExpress.XtraEditors.SimpleButton btnYes;
    private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
    private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
    private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
    private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
    private DevExpress.XtraLayout.EmptySpaceItem emptySpaceItem2;
    /// <summary>
    /// Holds the not-blank rules for the input and output path boxes set up in InitializeComponent.
    /// </summary>
    private DevExpress.XtraEditors.DXErrorProvider.DXValidationProvider dxValidationProvider1;
    private DevExpress.XtraEditors.ButtonEdit btnPath;
    private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
    /// <summary>
    /// Code field; its text is the first part of each key built in the worker.
    /// </summary>
    private DevExpress.XtraEditors.ComboBoxEdit txtField;
    private DevExpress.XtraEditors.ProgressBarControl progressBarControl1;
    private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
    /// <summary>
    /// Runs the adjacency search off the UI thread; its argument is the opened feature class.
    /// </summary>
    private System.ComponentModel.BackgroundWorker backgroundWorker1;
    /// <summary>
    /// Name field; its text is appended after the code value in each key.
    /// </summary>
    private DevExpress.XtraEditors.ComboBoxEdit nameField;
    private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;

    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Handlers are attached after InitializeComponent because the controls only exist once it has
    /// run.
    /// </summary>
    public FrmBoundaryTable()
    {
      this.InitializeComponent();
      this.btnSHP.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnSHP_Click);
      this.btnSHP.TextChanged += new System.EventHandler(this.control_Validate);
      this.btnSHP.LostFocus += new System.EventHandler(this.btnSHP_LostFocus);
      this.btnYes.Click += new System.EventHandler(this.btnYes_Click);
      this.btnNo.Click += new System.EventHandler(this.btnNo_Click);
      this.btnPath.ButtonClick += new DevExpress.XtraEditors.Controls.ButtonPressedEventHandler(this.btnPath_Click);
      this.txtField.TextChanged += new System.EventHandler(this.control_Validate);
      this.btnPath.TextChanged += new System.EventHandler(this.control_Validate);
      this.backgroundWorker1.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorker1_DoWork);
      this.backgroundWorker1.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.backgroundWorker_ProgressChanged);
      this.backgroundWorker1.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorker_Completed);
    }

    /// <summary>
    /// Setting true disables the generate button so a second run cannot start while the worker is
    /// busy; setting false enables it again.
    /// </summary>
    public bool IsOperationInProgress
    {
      get => this._IsOperationInProgress;
      set
      {
        this._IsOperationInProgress = value;
        this.btnYes.Enabled = !value;
      }
    }

    private void btnSHP_Click(object sender, System.EventArgs e)
    {
      System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();
      openFileDialog.Filter = "SHP文件|*.shp";
      openFileDialog.RestoreDirectory = true;
      if (openFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
        return;
      this.btnSHP.Text = openFileDialog.FileName;
    }

    /// <summary>
    /// Clears both field lists before checking the path, so a missing or invalid file leaves them
    /// empty rather than showing stale fields. Only fields whose Required flag is false are
    /// offered. Names are copied into a list inside the ComReleaser block, so the feature class is
    /// released before the combo boxes are filled.
    /// </summary>
    private void btnSHP_LostFocus(object sender, System.EventArgs e)
    {
      this.txtField.Properties.Items.Clear();
      this.nameField.Properties.Items.Clear();
      if (!System.IO.File.Exists(this.btnSHP.Text))
        return;
      try
      {
        System.Collections.Generic.List<string> stringList = new System.Collections.Generic.List<string>();
        using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
        {
          ESRI.ArcGIS.Geodatabase.IFeatureClass featureClass = DRAMELIO.Frame.GeoData.OpenData.OpenFeatureClass(this.btnSHP.Text);
          comReleaser.ManageLifetime(featureClass);
          for (int index = 0; index < featureClass.Fields.FieldCount; ++index)
          {
            if (!featureClass.Fields.Field[index].Required)
              stringList.Add(featureClass.Fields.Field[index].Name);
          }
        }
        foreach (string str in stringList)
        {
          this.txtField.Properties.Items.Add(str);
          this.nameField.Properties.Items.Add(str);
        }
      }
      catch (System.Exception ex)
      {
        DevExpress.XtraEditors.XtraMessageBox.Show("获取字段异常:" + ex.Message, "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
        return;
      }
    }

    /// <summary>
    /// Validates just the control that raised the event, so its error icon updates while typing.
    /// </summary>
    private void control_Validate(object sender, System.EventArgs e)
    {
      this.dxValidationProvider1.Validate(sender as System.Windows.Forms.Control);
    }

    /// <summary>
    /// Runs every validation rule first; a blank input or output path stops here. If opening fails,
    /// the flag is reset before returning so the button is usable again. FeatureCount(null) counts
    /// all features, and that count becomes the bar's Maximum, so progress is measured in features,
    /// not percent.
    /// </summary>
    private void btnYes_Click(object sender, System.EventArgs e)
    {
      if (!this.dxValidationProvider1.Validate())
        return;
      ESRI.ArcGIS.Geodatabase.IFeatureClass featureClass;
      try
      {
        this.IsOperationInProgress = true;
        featureClass = DRAMELIO.Frame.GeoData.OpenData.OpenFeatureClass(this.btnSHP.Text);
      }
      catch (System.Exception ex)
      {
        this.IsOperationInProgress = false;
        DevExpress.XtraEditors.XtraMessageBox.Show("打开要素异常:" + ex.Message, "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
        return;
      }
      int maximum = featureClass.FeatureCount(null);
      this.progressBarControl1.Properties.Step = 1;
      this.progressBarControl1.Properties.PercentView = true;
      this.progressBarControl1.Properties.Maximum = maximum;
      this.progressBarControl1.Properties.Minimum = 0;
      this.progressBarControl1.Position = 0;
      this.progressBarControl1.Update();
      this.backgroundWorker1.RunWorkerAsync(featureClass);
    }

    private void btnNo_Click(object sender, System.EventArgs e) => this.Close();

    /// <summary>
    /// Suggests an output name from the input file, e.g. "roads.shp" gives "roads-接边数据.json".
    /// </summary>
    private void btnPath_Click(object sender, System.EventArgs e)
    {
      System.Windows.Forms.SaveFileDialog saveFileDialog = new System.Windows.Forms.SaveFileDialog();
      saveFileDialog.Filter = "Json文件|*.json";
      saveFileDialog.FileName = System.IO.Path.GetFileNameWithoutExtension(this.btnSHP.Text) + "-接边数据.json";
      if (saveFileDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
        return;
      this.btnPath.Text = saveFileDialog.FileName;
    }

    /// <summary>
    /// FindField returns -1 when a field is absent, and either missing field ends the run with a
    /// message and writes no file. For each feature, the spatial filter selects every feature
    /// intersecting its shape, replacing the previous selection. Each hit other than the feature
    /// itself adds one entry, so two touching features A and B yield both A→B and B→A. Per-feature
    /// COM objects are released inside the loop rather than left for the ComReleaser. On an
    /// exception, the flag is reset and the exception is rethrown to the completion event.
    /// </summary>
    private void backgroundWorker1_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e)
    {
      try
      {
        using (ESRI.ArcGIS.ADF.ComReleaser comReleaser = new ESRI.ArcGIS.ADF.ComReleaser())
        {
          ESRI.ArcGIS.Geodatabase.IFeatureClass argument = e.Argument as ESRI.ArcGIS.Geodatabase.IFeatureClass;
          int index1 = argument.FindField(this.txtField.Text);
          if (index1 == -1)
          {
            DevExpress.XtraEditors.XtraMessageBox.Show(argument.AliasName + "数据中没有“" + this.txtField.Text + "”字段！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
          }
          else
          {
            int index2 = argument.FindField(this.nameField.Text);
            if (index2 == -1)
            {
              DevExpress.XtraEditors.XtraMessageBox.Show(argument.AliasName + "数据中没有“" + this.nameField.Text + "”字段！", "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
            }
            else
            {
              ESRI.ArcGIS.Geodatabase.IFeatureCursor featureCursor = argument.Search(null, false);
              comReleaser.ManageLifetime(argument);
              comReleaser.ManageLifetime(featureCursor);
              System.Collections.Generic.List<BoundaryTable> list = new System.Collections.Generic.List<BoundaryTable>();
              ESRI.ArcGIS.Carto.IFeatureLayer pFLayer = new ESRI.ArcGIS.Carto.FeatureLayerClass();
              pFLayer.FeatureClass = argument;
              pFLayer.Name = argument.AliasName;
              ESRI.ArcGIS.Carto.IFeatureSelection featureSelection = (ESRI.ArcGIS.Carto.IFeatureSelection) pFLayer;
              comReleaser.ManageLifetime(pFLayer);
              comReleaser.ManageLifetime(featureSelection);
              // The ?. calls end the loop when the cursor is null.
              for (ESRI.ArcGIS.Geodatabase.IFeature feature = featureCursor?.NextFeature(); feature != null; feature = featureCursor?.NextFeature())
              {
                ESRI.ArcGIS.Geodatabase.ISpatialFilter spatialFilter = new ESRI.ArcGIS.Geodatabase.SpatialFilterClass();
                spatialFilter.Geometry = feature.Shape;
                spatialFilter.SpatialRel = ESRI.ArcGIS.Geodatabase.esriSpatialRelEnum.esriSpatialRelIntersects;
                featureSelection.SelectFeatures(spatialFilter, ESRI.ArcGIS.Carto.esriSelectionResultEnum.esriSelectionResultNew, false);
                ESRI.ArcGIS.Geodatabase.ICursor ppCursor;
                featureSelection.SelectionSet.Search(null, false, out ppCursor);
                ESRI.ArcGIS.Geodatabase.IFeatureCursor featureCursor1 = ppCursor as ESRI.ArcGIS.Geodatabase.IFeatureCursor;
                for (ESRI.ArcGIS.Geodatabase.IFeature pTempFeature = featureCursor1?.NextFeature(); pTempFeature != null; pTempFeature = featureCursor1?.NextFeature())
                {
                  // The OID comparison drops the feature's match with itself, because a shape
                  // always intersects itself.
                  if (pTempFeature.OID != feature.OID)
                    list.Add(new BoundaryTable()
                    {
                      Name = feature.get_Value(index1)?.ToString() + feature.get_Value(index2)?.ToString() + "_CSJC2023",
                      Value = pTempFeature.get_Value(index1)?.ToString() + pTempFeature.get_Value(index2)?.ToString() + "_CSJC2023"
                    });
                  ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(pTempFeature);
                }
                // Reports one more than the bar's current position; the value is a feature index
                // matched to Maximum.
                this.backgroundWorker1.ReportProgress(this.progressBarControl1.Position + 1);
                if (featureCursor1 != null)
                  ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(featureCursor1);
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(spatialFilter);
                ESRI.ArcGIS.ADF.ComReleaser.ReleaseCOMObject(feature);
              }
              string filepathinfo = this.btnPath.Text;
              this.WriteJson(list, filepathinfo);
              DevExpress.XtraEditors.XtraMessageBox.Show("生成成功！");
              // Opens Explorer with the written file selected.
              System.Diagnostics.Process.Start("Explorer", "/select,\"" + filepathinfo + "\"");
            }
          }
        }
      }
      catch (System.Exception ex)
      {
        this.IsOperationInProgress = false;
        DevExpress.XtraEditors.XtraMessageBox.Show("接边数据生成异常:" + ex.Message, "提示", System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Hand);
        throw;
      }
    }

    private void backgroundWorker_ProgressChanged(
      object sender,
      System.ComponentModel.ProgressChangedEventArgs e)
    {
      // ProgressPercentage carries the feature count reported by the worker, written straight into
      // the bar's value.
      this.progressBarControl1.EditValue = e.ProgressPercentage;
    }

    private void backgroundWorker_Completed(
      object sender,
      System.ComponentModel.RunWorkerCompletedEventArgs e)
    {
      // Runs after success, an early return or a rethrown error, so the generate button is always
      // enabled again.
      this.IsOperationInProgress = false;
    }

    /// <summary>
    /// Serializes the list as an indented JSON array. OpenOrCreate does not truncate, so
    /// SetLength(0) clears an existing file; without it, a shorter output would leave old bytes at
    /// the end. Encoding.UTF8 writes a byte order mark before the text.
    /// </summary>
    private void WriteJson(System.Collections.Generic.List<BoundaryTable> list, string path)
    {
      string str = Newtonsoft.Json.JsonConvert.SerializeObject(list, Newtonsoft.Json.Formatting.Indented);
      using (System.IO.FileStream fileStream = new System.IO.FileStream(path, System.IO.FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, System.IO.FileShare.ReadWrite))
      {
        fileStream.Seek(0L, System.IO.SeekOrigin.Begin);
        fileStream.SetLength(0L);
        using (System.IO.StreamWriter streamWriter = new System.IO.StreamWriter(fileStream, System.Text.Encoding.UTF8))
          streamWriter.WriteLine(str);
      }
    }

    /// <summary>
    /// Disposes the designer container, which owns the validation provider, before the base form.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    /// <summary>
    /// Creates and places the controls; only the input and output path boxes get not-blank rules.
    /// WorkerReportsProgress is turned on here, which the worker's ReportProgress calls require, or
    /// they throw.
    /// </summary>
    private void InitializeComponent()
    {
      this.components = new System.ComponentModel.Container();
      DevExpress.XtraEditors.DXErrorProvider.ConditionValidationRule validationRule1 = new DevExpress.XtraEditors.DXErrorProvider.ConditionValidationRule();
      DevExpress.XtraEditors.DXErrorProvider.ConditionValidationRule validationRule2 = new DevExpress.XtraEditors.DXErrorProvider.ConditionValidationRule();
      System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof (FrmBoundaryTable));
      this.layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
      this.progressBarControl1 = new DevExpress.XtraEditors.ProgressBarControl();
      this.btnSHP = new DevExpress.XtraEditors.ButtonEdit();
      this.btnNo = new DevExpress.XtraEditors.SimpleButton();
      this.btnYes = new DevExpress.XtraEditors.SimpleButton();
      this.btnPath = new DevExpress.XtraEditors.ButtonEdit();
      this.txtField = new DevExpress.XtraEditors.ComboBoxEdit();
      this.layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
      this.layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
      this.layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
      this.emptySpaceItem2 = new DevExpress.XtraLayout.EmptySpaceItem();
      this.layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
      this.layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
      this.layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
      this.layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
      this.dxValidationProvider1 = new DevExpress.XtraEditors.DXErrorProvider.DXValidationProvider(this.components);
      this.backgroundWorker1 = new System.ComponentModel.BackgroundWorker();
      this.nameField = new DevExpress.XtraEditors.ComboBoxEdit();
      this.layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
      this.layoutControl1.BeginInit();
      this.layoutControl1.SuspendLayout();
      this.progressBarControl1.Properties.BeginInit();
      this.btnSHP.Properties.BeginInit();
      this.btnPath.Properties.BeginInit();
      this.txtField.Properties.BeginInit();
      this.layoutControlGroup1.BeginInit();
      this.layoutControlItem1.BeginInit();
      this.layoutControlItem2.BeginInit();
      this.emptySpaceItem2.BeginInit();
      this.layoutControlItem5.BeginInit();
      this.layoutControlItem3.BeginInit();
      this.layoutControlItem4.BeginInit();
      this.layoutControlItem6.BeginInit();
      this.dxValidationProvider1.BeginInit();
      this.nameField.Properties.BeginInit();
      this.layoutControlItem7.BeginInit();
      this.SuspendLayout();
      this.layoutControl1.Controls.Add(this.progressBarControl1);
      this.layoutControl1.Controls.Add(this.btnSHP);
      this.layoutControl1.Controls.Add(this.btnNo);
      this.layoutControl1.Controls.Add(this.btnYes);
      this.layoutControl1.Controls.Add(this.btnPath);
      this.layoutControl1.Controls.Add(this.txtField);
      this.layoutControl1.Controls.Add(this.nameField);
      this.layoutControl1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.layoutControl1.Location = new System.Drawing.Point(0, 0);
      this.layoutControl1.Name = "layoutControl1";
      this.layoutControl1.Root = this.layoutControlGroup1;
      this.layoutControl1.Size = new System.Drawing.Size(457, 164);
      this.layoutControl1.TabIndex = 0;
      this.layoutControl1.Text = "layoutControl1";
      this.progressBarControl1.Location = new System.Drawing.Point(12, 108);
      this.progressBarControl1.Name = "progressBarControl1";
      this.progressBarControl1.Properties.ShowTitle = true;
      this.progressBarControl1.Size = new System.Drawing.Size(433, 18);
      this.progressBarControl1.StyleController = this.layoutControl1;
      this.progressBarControl1.TabIndex = 9;
      this.btnSHP.Location = new System.Drawing.Point(87, 12);
      this.btnSHP.Name = "btnSHP";
      this.btnSHP.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
      {
        new DevExpress.XtraEditors.Controls.EditorButton()
      });
      this.btnSHP.Size = new System.Drawing.Size(358, 20);
      this.btnSHP.StyleController = this.layoutControl1;
      this.btnSHP.TabIndex = 4;
      validationRule1.ConditionOperator = DevExpress.XtraEditors.DXErrorProvider.ConditionOperator.IsNotBlank;
      validationRule1.ErrorText = "输入不能为空！";
      this.dxValidationProvider1.SetValidationRule(this.btnSHP, validationRule1);
      this.btnNo.Location = new System.Drawing.Point(283, 130);
      this.btnNo.Name = "btnNo";
      this.btnNo.Size = new System.Drawing.Size(162, 22);
      this.btnNo.StyleController = this.layoutControl1;
      this.btnNo.TabIndex = 6;
      this.btnNo.Text = "取消";
      this.btnYes.Location = new System.Drawing.Point(12, 130);
      this.btnYes.Name = "btnYes";
      this.btnYes.Size = new System.Drawing.Size(166, 22);
      this.btnYes.StyleController = this.layoutControl1;
      this.btnYes.TabIndex = 7;
      this.btnYes.Text = "生成";
      this.btnPath.Location = new System.Drawing.Point(87, 84);
      this.btnPath.Name = "btnPath";
      this.btnPath.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
      {
        new DevExpress.XtraEditors.Controls.EditorButton()
      });
      this.btnPath.Size = new System.Drawing.Size(358, 20);
      this.btnPath.StyleController = this.layoutControl1;
      this.btnPath.TabIndex = 8;
      validationRule2.ConditionOperator = DevExpress.XtraEditors.DXErrorProvider.ConditionOperator.IsNotBlank;
      validationRule2.ErrorText = "输入不能为空！";
      this.dxValidationProvider1.SetValidationRule(this.btnPath, validationRule2);
      this.txtField.Location = new System.Drawing.Point(87, 36);
      this.txtField.Name = "txtField";
      this.txtField.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
      {
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
      });
      this.txtField.Properties.ImmediatePopup = true;
      this.txtField.Size = new System.Drawing.Size(358, 20);
      this.txtField.StyleController = this.layoutControl1;
      this.txtField.TabIndex = 5;
      this.layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
      this.layoutControlGroup1.GroupBordersVisible = false;
      this.layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[8]
      {
        this.layoutControlItem1,
        this.layoutControlItem2,
        this.emptySpaceItem2,
        this.layoutControlItem5,
        this.layoutControlItem3,
        this.layoutControlItem4,
        this.layoutControlItem6,
        this.layoutControlItem7
      });
      this.layoutControlGroup1.Name = "Root";
      this.layoutControlGroup1.Size = new System.Drawing.Size(457, 164);
      this.layoutControlGroup1.TextVisible = false;
      this.layoutControlItem1.Control = this.btnSHP;
      this.layoutControlItem1.Location = new System.Drawing.Point(0, 0);
      this.layoutControlItem1.Name = "layoutControlItem1";
      this.layoutControlItem1.Size = new System.Drawing.Size(437, 24);
      this.layoutControlItem1.Text = "输入面数据：";
      this.layoutControlItem1.TextSize = new System.Drawing.Size(72, 14);
      this.layoutControlItem2.Control = this.txtField;
      this.layoutControlItem2.CustomizationFormText = "代码字段：";
      this.layoutControlItem2.Location = new System.Drawing.Point(0, 24);
      this.layoutControlItem2.Name = "layoutControlItem2";
      this.layoutControlItem2.Size = new System.Drawing.Size(437, 24);
      this.layoutControlItem2.Text = "代码字段：";
      this.layoutControlItem2.TextSize = new System.Drawing.Size(72, 14);
      this.emptySpaceItem2.AllowHotTrack = false;
      this.emptySpaceItem2.Location = new System.Drawing.Point(170, 118);
      this.emptySpaceItem2.Name = "emptySpaceItem2";
      this.emptySpaceItem2.Size = new System.Drawing.Size(101, 26);
      this.emptySpaceItem2.TextSize = new System.Drawing.Size(0, 0);
      this.layoutControlItem5.Control = this.btnPath;
      this.layoutControlItem5.CustomizationFormText = "SHP数据：";
      this.layoutControlItem5.Location = new System.Drawing.Point(0, 72);
      this.layoutControlItem5.Name = "layoutControlItem5";
      this.layoutControlItem5.Size = new System.Drawing.Size(437, 24);
      this.layoutControlItem5.Text = "输出路径：";
      this.layoutControlItem5.TextSize = new System.Drawing.Size(72, 14);
      this.layoutControlItem3.Control = this.btnNo;
      this.layoutControlItem3.Location = new System.Drawing.Point(271, 118);
      this.layoutControlItem3.Name = "layoutControlItem3";
      this.layoutControlItem3.Size = new System.Drawing.Size(166, 26);
      this.layoutControlItem3.TextSize = new System.Drawing.Size(0, 0);
      this.layoutControlItem3.TextVisible = false;
      this.layoutControlItem4.Control = this.btnYes;
      this.layoutControlItem4.Location = new System.Drawing.Point(0, 118);
      this.layoutControlItem4.Name = "layoutControlItem4";
      this.layoutControlItem4.Size = new System.Drawing.Size(170, 26);
      this.layoutControlItem4.TextSize = new System.Drawing.Size(0, 0);
      this.layoutControlItem4.TextVisible = false;
      this.layoutControlItem6.Control = this.progressBarControl1;
      this.layoutControlItem6.Location = new System.Drawing.Point(0, 96);
      this.layoutControlItem6.Name = "layoutControlItem6";
      this.layoutControlItem6.Size = new System.Drawing.Size(437, 22);
      this.layoutControlItem6.TextSize = new System.Drawing.Size(0, 0);
      this.layoutControlItem6.TextVisible = false;
      this.backgroundWorker1.WorkerReportsProgress = true;
      this.nameField.Location = new System.Drawing.Point(87, 60);
      this.nameField.Name = "nameField";
      this.nameField.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
      {
        new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
      });
      this.nameField.Size = new System.Drawing.Size(358, 20);
      this.nameField.StyleController = this.layoutControl1;
      this.nameField.TabIndex = 10;
      this.layoutControlItem7.Control = this.nameField;
      this.layoutControlItem7.Location = new System.Drawing.Point(0, 48);
      this.layoutControlItem7.Name = "layoutControlItem7";
      this.layoutControlItem7.Size = new System.Drawing.Size(437, 24);
      this.layoutControlItem7.Text = "名称字段：";
      this.layoutControlItem7.TextSize = new System.Drawing.Size(72, 14);
      this.AutoScaleDimensions = new System.Drawing.SizeF(6f, 12f);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(457, 164);
      this.Controls.Add(this.layoutControl1);
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.Icon = (System.Drawing.Icon) resources.GetObject("$this.Icon");
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = nameof (FrmBoundaryTable);
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
      this.Text = "接边数据生成工具";
      this.layoutControl1.EndInit();
      this.layoutControl1.ResumeLayout(false);
      this.progressBarControl1.Properties.EndInit();
      this.btnSHP.Properties.EndInit();
      this.btnPath.Properties.EndInit();
      this.txtField.Properties.EndInit();
      this.layoutControlGroup1.EndInit();
      this.layoutControlItem1.EndInit();
      this.layoutControlItem2.EndInit();
      this.emptySpaceItem2.EndInit();
      this.layoutControlItem5.EndInit();
      this.layoutControlItem3.EndInit();
      this.layoutControlItem4.EndInit();
      this.layoutControlItem6.EndInit();
      this.dxValidationProvider1.EndInit();
      this.nameField.Properties.EndInit();
      this.layoutControlItem7.EndInit();
      this.ResumeLayout(false);
    }
  }
}
