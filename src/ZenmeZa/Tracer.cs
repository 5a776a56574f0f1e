/*
 * Wraps a TraceSource so callers can log text, objects or timings at fixed event levels. Each text
 * event first gets a correlation activity id if none is set, then goes to the source and is
 * flushed when AutoFlush is on; object events skip the correlation step. ExecutionTimeCounter
 * times a using block and traces the elapsed time when it is disposed. InstallDefaultLogger adds a
 * file log under TEMP when the source has no listeners, and TracerExtensions add level shortcuts
 * on top of TraceMessage and TraceData.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace ZenmeZa {
	public sealed class Tracer {
		private TraceSource _source;
		public bool IsWarningEnabled {
			// The level is a bit mask and Warning checks all of its bits, so a source at Error
			// level reports false here while Information, Verbose or All report true.
			get { return (_source.Switch.Level & SourceLevels.Warning) == SourceLevels.Warning; }
		}
		public bool IsInfoEnabled {
			get { return (_source.Switch.Level & SourceLevels.Information) == SourceLevels.Information; }
		}
		public bool IsErrorEnabled {
			get { return (_source.Switch.Level & SourceLevels.Error) == SourceLevels.Error; }
		}
		public string Name { get { return _source.Name; } }
		public TraceListenerCollection Listeners { get { return _source.Listeners; } }
		public bool AutoFlush {
			get;
			set;
		}
		/// <summary>
		/// Defaults AutoFlush to true, which flushes the source after every event.
		/// </summary>
		public Tracer(TraceSource source) : this(source, true) {
		}
		public Tracer(TraceSource source, bool autoFlush) {
			_source = source;
			// After this, events reach only the listeners the source was configured with or that
			// are added later.
			_source.Listeners.Remove("Default");
			AutoFlush = autoFlush;
		}
		public void TraceMessage(TraceEventType evtType, int eventId, string message) {
			WriteTrace(message, eventId, evtType);
		}
		public void TraceData(TraceEventType evtType, int eventId, object data) {
			WriteTraceData(evtType, eventId, data);
		}
		public void Error(string message) {
			WriteTrace(message, TraceEventType.Error);
		}
		public void Error(string message, int eventId) {
			WriteTrace(message, eventId, TraceEventType.Error);
		}
		public void Information(string message) {
			WriteTrace(message, TraceEventType.Information);
		}
		public void Information(string formatMessage, params object[] args) {
			WriteTrace(string.Format(formatMessage, args), TraceEventType.Information);
		}
		public void Flush() {
			_source.Flush();
		}
		public void Close() {
			_source.Close();
		}
		public class ExecutionTimeCounter : IDisposable {
			private Stopwatch _timer;
			private string _formatMessage;
			private Action<string> _doTrace;
			private Predicate<TimeSpan> _condition;
			/// <summary>
			/// Internal, so instances come only from ProfileInformation and ProfileWarning; the
			/// stopwatch starts at construction.
			/// </summary>
			internal ExecutionTimeCounter(string formatMessage, Predicate<TimeSpan> condition, Action<string> doTrace) {
				_formatMessage = formatMessage;
				_doTrace = doTrace;
				_condition = condition;
				_timer = Stopwatch.StartNew();
			}
			public void Dispose() {
				_timer.Stop();
				// Only whole milliseconds count: 3723456 ms formats as "01:02:03.456", and hours
				// do not wrap, so 25 hours shows as "25:00:00.000".
				TimeSpan duration = TimeSpan.FromMilliseconds(_timer.ElapsedMilliseconds);
				string result = string.Format("{0:00}:{1:00}:{2:00}.{3:000}", (int)duration.TotalHours, duration.Minutes, duration.Seconds, duration.Milliseconds);
				// A null condition always traces; otherwise the duration must pass the condition,
				// for example d => d.TotalSeconds > 1 to log only slow blocks. The format message
				// receives the time as {0}.
				if (_condition != null) {
					if (_condition(duration))
						_doTrace(string.Format(_formatMessage, result));
				} else
					_doTrace(string.Format(_formatMessage, result));
			}
		}
		public struct DataMessage {
			public string Name { get; set; }
			public string Message { get; set; }
			public object Data { get; set; }
		}
		public ExecutionTimeCounter ProfileInformation(string formatMessage, Predicate<TimeSpan> condition) {
			return new ExecutionTimeCounter(formatMessage, condition, (s) => Information(s));
		}
		public ExecutionTimeCounter ProfileInformation(string formatMessage) {
			return new ExecutionTimeCounter(formatMessage, null, (s) => Information(s));
		}
		public void InstallDefaultLogger(string defaultFileName) {
			// Because of this name check, repeated calls add at most one file listener.
			if (_source.Listeners["DefaultErrorLog"] != null) return;
			// The log is added only when the source has no listeners, or has only "Default" with
			// the switch off. In both cases the level is raised to Error so that error and
			// critical events reach the file; any other listener setup is left untouched.
			if (_source.Listeners.Count == 1 && _source.Listeners[0].Name == "Default" && _source.Switch.Level == SourceLevels.Off) {
				_source.Switch.Level = SourceLevels.Error;
				AddDefaultErrorLog(defaultFileName);
			} else if (_source.Listeners.Count == 0) {
				_source.Switch.Level = SourceLevels.Error;
				AddDefaultErrorLog(defaultFileName);
			}
		}
		internal TraceSource GetSource() {
			return _source;
		}
		private void WriteTrace(string message, TraceEventType type) {
			WriteTrace(message, 0, type);
		}
		private void WriteTrace(string message, int eventId, TraceEventType type) {
			Correlate(type);
			_source.TraceEvent(type, eventId, message);
			if (AutoFlush)
				_source.Flush();
		}
		private void WriteTraceData(TraceEventType type, int id, object data) {
			_source.TraceData(type, id, data);
			if (AutoFlush)
				_source.Flush();
		}
		private void TraceException(Exception ex, TraceEventType type) {
			WriteTrace(BuildExceptionString(ex), type);
		}
		private void Correlate(TraceEventType type) {
			// Verbose events never start a new activity id, and once an id is set, later events
			// reuse it.
			if (System.Diagnostics.Trace.CorrelationManager.ActivityId == System.Guid.Empty && type != TraceEventType.Verbose) {
				System.Diagnostics.Trace.CorrelationManager.ActivityId = Guid.NewGuid();
			}
		}
		private void AddDefaultErrorLog(string fileName) {
			// This is the process-wide Trace.AutoFlush setting, not this tracer's AutoFlush
			// property.
			System.Diagnostics.Trace.AutoFlush = true;
			// If TEMP is not set, Path.Combine receives null and throws.
			var listener = new TextWriterTraceListener(Path.Combine(Environment.GetEnvironmentVariable("TEMP"), fileName), "DefaultErrorLog");
			listener.TraceOutputOptions = TraceOptions.DateTime;
			_source.Listeners.Add(listener);
		}
		public static string BuildExceptionString(Exception ex) {
			return BuildExceptionString(ex, 0);
		}
		/// <summary>
		/// Recurses through inner exceptions and indents each level one more space: the outer
		/// exception at 0, its inner at 1, the next at 2.
		/// </summary>
		private static string BuildExceptionString(Exception ex, int indent) {
			StringBuilder builder = new StringBuilder();
			string pad = "".PadLeft(indent, ' ');
			builder.AppendLine(pad + ex.GetType().ToString() + ": " + ex.Message);
			builder.AppendLine(pad + ex.StackTrace);
			if (ex.InnerException != null) {
				builder.AppendLine(pad + "== Inner Exception ==");
				builder.AppendLine(BuildExceptionString(ex.InnerException, indent + 1));
			}
			return builder.ToString();
		}
	}
	public static class TracerExtensions {
		public static void Critical(this Tracer self, Exception ex) {
			// Text helpers like this format the exception with BuildExceptionString, while the
			// Data variants hand the exception object itself to the listeners.
			self.TraceMessage(TraceEventType.Critical, 0, Tracer.BuildExceptionString(ex));
		}
		public static void CriticalData(this Tracer self, Exception ex) {
			self.TraceData(TraceEventType.Critical, 0, ex);
		}
		public static void Error(this Tracer self, Exception ex) {
			self.TraceMessage(TraceEventType.Error, 0, Tracer.BuildExceptionString(ex));
		}
		public static void ErrorData(this Tracer self, Exception ex) {
			self.TraceData(TraceEventType.Error, 0, ex);
		}
		public static void ErrorDataMessage(this Tracer self, string message, string dataName, object data) {
			// DataMessage bundles the message, the name and the object into one payload, so
			// listeners receive them as a single data item.
			self.TraceData(TraceEventType.Error, 0, new Tracer.DataMessage { Data = data, Message = message, Name = dataName });
		}
		public static void Warning(this Tracer self, string message) {
			self.TraceMessage(TraceEventType.Warning, 0, message);
		}
		public static void Warning(this Tracer self, Exception ex) {
			self.TraceMessage(TraceEventType.Warning, 0, Tracer.BuildExceptionString(ex));
		}
		public static void Warning(this Tracer self, int id, string message) {
			self.TraceMessage(TraceEventType.Warning, id, message);
		}
		public static void WarningData(this Tracer self, object data) {
			self.TraceData(TraceEventType.Warning, 0, data);
		}
		public static void WarningDataMessage(this Tracer self, string message, string dataName, object data) {
			self.TraceData(TraceEventType.Warning, 0, new Tracer.DataMessage { Data = data, Message = message, Name = dataName });
		}
		public static Tracer.ExecutionTimeCounter ProfileWarning(this Tracer self, string formatMessage, Predicate<TimeSpan> condition) {
			// Times a block like ProfileInformation but logs through Warning; the condition may be
			// null to log every time.
			return new Tracer.ExecutionTimeCounter(formatMessage, condition, (s) => Warning(self, s));
		}
		public static void Information(this Tracer self, int id, string message) {
			self.TraceMessage(TraceEventType.Information, id, message);
		}
		public static void InformationDataMessage(this Tracer self, string message, string dataName, object data) {
			self.TraceData(TraceEventType.Information, 0, new Tracer.DataMessage { Data = data, Message = message, Name = dataName });
		}
		public static void Verbose(this Tracer self, string message) {
			self.TraceMessage(TraceEventType.Verbose, 0, message);
		}
	}
}
