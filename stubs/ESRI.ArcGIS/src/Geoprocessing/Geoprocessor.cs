// Stand-in for ArcGIS Engine (not available here): the managed geoprocessor and the tools the code runs; each
// tool is carried out on the input data with NetTopologySuite.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ESRI.ArcGIS.esriSystem;
using ESRI.ArcGIS.Geodatabase;
using ESRI.ArcGIS.Geoprocessing;

namespace ESRI.ArcGIS.Geoprocessing
{
    public enum esriJobStatus { esriJobSucceeded = 4 }

    public interface IGpValueTableObject
    {
        void SetColumns(int numColumns);
        void AddRow(ref object row);
        int RowCount { get; }
        object GetValue(int row, int column);
    }

    public class GpValueTableObjectClass : IGpValueTableObject
    {
        internal readonly List<object> Rows = new List<object>();
        public void SetColumns(int numColumns) { }
        public void AddRow(ref object row) { Rows.Add(row); }
        public int RowCount { get { return Rows.Count; } }
        public object GetValue(int row, int column) { return column == 0 ? Rows[row] : null; }
    }

    public interface IGeoProcessorResult
    {
        esriJobStatus Status { get; }
        object ReturnValue { get; }
        string GetMessages(int severity);
    }

    internal class GeoProcessorResultImpl : IGeoProcessorResult
    {
        internal string Messages;
        public esriJobStatus Status { get; internal set; }
        public object ReturnValue { get; internal set; }
        public string GetMessages(int severity) { return Messages; }
    }
}

namespace ESRI.ArcGIS.Geoprocessor
{
    /// <summary>A tool the geoprocessor can run.</summary>
    public interface IGPProcess
    {
        string ToolName { get; }
        string Alias { get; }
        object[] ParameterInfo { get; }
    }

    public class Geoprocessor
    {
        private readonly StringBuilder _messages = new StringBuilder();
        public bool OverwriteOutput { get; set; }
        public bool AddOutputsToMap { get; set; }

        public object Execute(IGPProcess process, ITrackCancel trackCancel)
        {
            _messages.Clear();
            var start = DateTime.Now;
            _messages.AppendLine("Executing: " + process.ToolName);
            _messages.AppendLine("Start Time: " + start);
            try
            {
                var runnable = process as IRunnableTool;
                if (runnable == null) throw new NotSupportedException("tool " + process.ToolName + " is not carried out by this stand-in");
                var result = runnable.Run(OverwriteOutput);
                _messages.AppendLine("Succeeded at " + DateTime.Now);
                return new GeoProcessorResultImpl { Status = esriJobStatus.esriJobSucceeded, ReturnValue = result, Messages = _messages.ToString() };
            }
            catch (Exception ex)
            {
                _messages.AppendLine("ERROR: " + ex.Message);
                _messages.AppendLine("Failed to execute (" + process.ToolName + ").");
                throw;
            }
        }

        public string GetMessages(ref object severity) { return _messages.ToString(); }
    }

    internal interface IRunnableTool { object Run(bool overwrite); }
}

namespace ESRI.ArcGIS.AnalysisTools
{
    using ESRI.ArcGIS.Geoprocessor;

    /// <summary>Union of polygon feature classes.</summary>
    public class Union : IGPProcess, IRunnableTool
    {
        public object in_features { get; set; }
        public object out_feature_class { get; set; }
        public object join_attributes { get; set; }
        public object cluster_tolerance { get; set; }
        public object gaps { get; set; }

        public string ToolName { get { return "Union"; } }
        public string Alias { get { return "analysis"; } }
        public object[] ParameterInfo { get { return new[] { in_features, out_feature_class, join_attributes, cluster_tolerance, gaps }; } }

        object IRunnableTool.Run(bool overwrite)
        {
            var inputs = new List<IFeatureClass>();
            var table = in_features as GpValueTableObjectClass;
            if (table != null) inputs.AddRange(table.Rows.Select(Overlay.Open));
            else inputs.AddRange(Convert.ToString(in_features).Split(';').Where(s => s.Trim().Length > 0).Select(s => Overlay.Open(s.Trim().Split(' ')[0])));
            if (inputs.Count == 0) throw new ArgumentException("Union needs input features");
            var mode = Convert.ToString(join_attributes ?? "ALL").ToUpperInvariant();
            Overlay.Union(inputs, Convert.ToString(out_feature_class), mode != "ONLY_FID", overwrite);
            return out_feature_class;
        }
    }
}

namespace ESRI.ArcGIS.Geoprocessing
{
    public interface IGPMessages
    {
        int Count { get; }
        string GetMessage(int index);
        void AddMessage(string message);
    }

    public class GPMessagesClass : IGPMessages
    {
        private readonly List<string> _messages = new List<string>();
        public int Count { get { return _messages.Count; } }
        public string GetMessage(int index) { return _messages[index]; }
        public void AddMessage(string message) { _messages.Add(message); }
    }

    public interface IGeoProcessor
    {
        bool OverwriteOutput { get; set; }
        void AddToolbox(string toolbox);
        IGeoProcessorResult Execute(string name, IVariantArray parameters, ITrackCancel trackCancel);
        int MessageCount { get; }
        string GetMessage(int index);
    }

    /// <summary>Runs tools by name; script and model tools of toolboxes cannot be run by this stand-in.</summary>
    public class GeoProcessorClass : IGeoProcessor
    {
        private readonly List<string> _toolboxes = new List<string>();
        private readonly List<string> _messages = new List<string>();
        public bool OverwriteOutput { get; set; }
        public void AddToolbox(string toolbox) { _toolboxes.Add(toolbox); }
        public IGeoProcessorResult Execute(string name, IVariantArray parameters, ITrackCancel trackCancel)
        {
            _messages.Clear();
            _messages.Add("Executing: " + name);
            _messages.Add("ERROR: tool " + name + " of a toolbox cannot be run by this stand-in");
            throw new NotSupportedException("tool " + name + " (toolboxes: " + string.Join(";", _toolboxes) + ") cannot be run by this stand-in");
        }
        public int MessageCount { get { return _messages.Count; } }
        public string GetMessage(int index) { return _messages[index]; }
    }
}

namespace ESRI.ArcGIS.GeoprocessingUI
{
    using ESRI.ArcGIS.Geoprocessing;

    public interface IGPToolCommandHelper2
    {
        void SetToolByName(string toolboxPath, string toolName);
        void InvokeModal(int hWnd, IArray parameters, out bool ok, out IGPMessages messages);
    }

    /// <summary>Tool dialogs of ArcGIS cannot be shown by this stand-in.</summary>
    public class GPToolCommandHelperClass : IGPToolCommandHelper2
    {
        private string _tool;
        public void SetToolByName(string toolboxPath, string toolName) { _tool = toolboxPath + "\\" + toolName; }
        public void InvokeModal(int hWnd, IArray parameters, out bool ok, out IGPMessages messages)
        {
            throw new NotSupportedException("the tool dialog of " + _tool + " cannot be shown by this stand-in");
        }
    }
}
