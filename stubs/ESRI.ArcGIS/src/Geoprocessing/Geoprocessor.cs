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
    /// <summary>
    /// Runs tools through imitations of the ArcGIS geoprocessor classes. GeoProcessor.Execute by
    /// name picks the GPTool type in this assembly named by the text before the first underscore.
    /// It copies the positional parameters into that type's own properties in declaration order and
    /// passes the tool to Geoprocessor.Execute. That method runs it only through IRunnableTool,
    /// rethrows failures and raises ToolExecuted either way.
    /// </summary>
    public enum esriJobStatus { esriJobSucceeded = 4, esriJobFailed = 5 }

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
        /// <summary>
        /// Column 0 returns the whole row given to AddRow and any other column gives null, and
        /// SetColumns is ignored; ArcGIS returns the cell at that row and column.
        /// </summary>
        public object GetValue(int row, int column) { return column == 0 ? Rows[row] : null; }
    }

    public interface IGeoProcessorResult
    {
        esriJobStatus Status { get; }
        object ReturnValue { get; }
        string GetMessages(int severity);
        int MessageCount { get; }
        string GetMessage(int index);
    }

    internal class GeoProcessorResultImpl : IGeoProcessorResult
    {
        internal List<string> Messages;
        public esriJobStatus Status { get; internal set; }
        public object ReturnValue { get; internal set; }
        /// <summary>
        /// Severity is ignored and all messages come back, as in Geoprocessor.GetMessages; ArcGIS
        /// gives only the messages of the requested severity.
        /// </summary>
        public string GetMessages(int severity) { return string.Join(Environment.NewLine, Messages); }
        public int MessageCount { get { return Messages.Count; } }
        public string GetMessage(int index) { return Messages[index]; }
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

    public class ToolExecutedEventArgs : EventArgs
    {
        public IGeoProcessorResult GPResult { get; internal set; }
    }

    public class Geoprocessor
    {
        private readonly List<string> _messages = new List<string>();
        internal readonly Dictionary<string, object> Environment = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public bool OverwriteOutput { get; set; }
        public bool AddOutputsToMap { get; set; }
        public event EventHandler<ToolExecutedEventArgs> ToolExecuted;

        public int MessageCount { get { return _messages.Count; } }
        public string GetMessage(int index) { return _messages[index]; }
        public string GetMessages(ref object severity) { return string.Join(System.Environment.NewLine, _messages); }
        public void SetEnvironmentValue(string environmentName, object value) { Environment[environmentName] = value; }
        public object GetEnvironmentValue(string environmentName) { object v; return Environment.TryGetValue(environmentName, out v) ? v : null; }

        /// <summary>XY tolerance set as environment value, or a negative value when none is set.</summary>
        internal double XYTolerance
        {
            get
            {
                object v; double d;
                if (!Environment.TryGetValue("XYTolerance", out v) || v == null) return -1;
                var s = Convert.ToString(v, System.Globalization.CultureInfo.InvariantCulture).Trim().Split(' ')[0];
                return double.TryParse(s, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out d) ? d : -1;
            }
        }

        /// <summary>Runs a tool by name with positional parameters, as GeoProcessor does.</summary>
        public object Execute(string name, IVariantArray parameters, ITrackCancel trackCancel)
        {
            return new GeoProcessor { OverwriteOutput = OverwriteOutput }.Execute(name, parameters, trackCancel);
        }

        /// <summary>
        /// trackCancel is never read, so a run cannot be cancelled, unlike in ArcGIS.
        /// </summary>
        public object Execute(IGPProcess process, ITrackCancel trackCancel)
        {
            _messages.Clear();
            _messages.Add("Executing: " + process.ToolName);
            _messages.Add("Start Time: " + DateTime.Now);
            var result = new GeoProcessorResultImpl { Messages = _messages.ToList(), Status = esriJobStatus.esriJobFailed };
            try
            {
                var runnable = process as IRunnableTool;
                if (runnable == null) throw new NotSupportedException("tool " + process.ToolName + " is not carried out by this stand-in");
                result.ReturnValue = runnable.Run(this);
                _messages.Add("Succeeded at " + DateTime.Now);
                result.Status = esriJobStatus.esriJobSucceeded;
                return result;
            }
            catch (Exception ex)
            {
                _messages.Add("ERROR: " + ex.Message);
                _messages.Add("Failed to execute (" + process.ToolName + ").");
                throw;
            }
            finally
            {
                result.Messages = _messages.ToList();
                var handler = ToolExecuted;
                if (handler != null) handler(this, new ToolExecutedEventArgs { GPResult = result });
            }
        }
    }

    internal interface IRunnableTool { object Run(Geoprocessor gp); }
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

    /// <summary>
    /// Runs tools by name ("Identity_analysis", "CalculateField") with positional parameters, through the
    /// stand-in's managed tools; script and model tools of toolboxes cannot be run by this stand-in.
    /// </summary>
    public class GeoProcessor : IGeoProcessor
    {
        private readonly List<string> _toolboxes = new List<string>();
        private readonly List<string> _messages = new List<string>();
        public bool OverwriteOutput { get; set; }
        /// <summary>
        /// Only records the path, which shows up in the error text when no tool is found; ArcGIS
        /// loads the toolbox so that its tools can be run by name.
        /// </summary>
        public void AddToolbox(string toolbox) { _toolboxes.Add(toolbox); }
        public IGeoProcessorResult Execute(string name, IVariantArray parameters, ITrackCancel trackCancel)
        {
            var toolName = name.Split('_')[0];
            var type = typeof(GeoProcessor).Assembly.GetTypes().FirstOrDefault(t => typeof(ESRI.ArcGIS.Geoprocessor.GPTool).IsAssignableFrom(t) && !t.IsAbstract && t.Name.Equals(toolName, StringComparison.OrdinalIgnoreCase));
            if (type == null)
            {
                _messages.Clear();
                _messages.Add("Executing: " + name);
                _messages.Add("ERROR: tool " + name + " cannot be run by this stand-in");
                throw new NotSupportedException("tool " + name + " (toolboxes: " + string.Join(";", _toolboxes) + ") cannot be run by this stand-in");
            }
            var tool = (ESRI.ArcGIS.Geoprocessor.GPTool)Activator.CreateInstance(type);
            var props = type.GetProperties().Where(p => p.DeclaringType == type).ToList();
            for (int i = 0; parameters != null && i < parameters.Count && i < props.Count; i++) props[i].SetValue(tool, parameters.get_Element(i), null);
            var gp = new ESRI.ArcGIS.Geoprocessor.Geoprocessor { OverwriteOutput = OverwriteOutput };
            try { return (IGeoProcessorResult)gp.Execute(tool, trackCancel); }
            finally { _messages.Clear(); for (int i = 0; i < gp.MessageCount; i++) _messages.Add(gp.GetMessage(i)); }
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

namespace ESRI.ArcGIS.Geoprocessing
{
    public class GeoProcessorClass : GeoProcessor { }
}
