/*
 * Represents one trace-log entry and renders it as text. Each constructor fixes the entry's kind:
 * plain message, RPC call, exception or composite. The XML constructor yields either a plain
 * message or an exception describing a corrupt entry. MessageText builds the body on every read,
 * according to that kind: control characters become bracketed names, RPC parameters and results
 * are laid out under underscore sub-headers, and exceptions are expanded with inner exceptions and
 * a stack trace. LogMessage and XmlLogMessage wrap the body between a header and a closing rule;
 * only the first includes a timestamp line. Composite entries keep a line list that AddToComposite
 * appends to.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ClinSchd.Infrastructure.TraceLogLibrary.Models
{
    public class LogItemModel
    {
        private readonly LogItemTypes LogItemType;
        private readonly object Parameters;
        private readonly object Response;
        private readonly Exception _exception;
        private string _messageText = "";
        /// <summary>
        /// Set only by the RPC constructor; null for every other kind.
        /// </summary>
        private readonly List<TimeSpan?> ExecutionTimesList = null;
        /// <summary>
        /// Set only by the composite constructor. The caller's list is stored, not copied, so later
        /// changes on either side are shared.
        /// </summary>
        private readonly List<string> _compositeLog = null;
        public DateTime TimeStamp { get; private set; }
        public int ItemNo { get; private set; }
        public string ClassText { get; private set; }
        public string TypeText { get; private set; }
        public string MessageText
        {
            get
            {
                // Computed on every read, so RPC and exception text is rebuilt each time it is
                // shown.
                switch (LogItemType)
                {
                    case LogItemTypes.Misc:
                        // Control characters are replaced only on output; _messageText keeps the
                        // raw text.
                        return ReplaceBadStuff(_messageText);
                    case LogItemTypes.RPC:
                        return ParseRPC();
                    case LogItemTypes.EXCEPTION:
                        return ParseException();
                    case LogItemTypes.COMPOSITE:
                        // Composite lines are joined as they are, without control-character
                        // replacement.
                        return string.Join("\n", _compositeLog.ToArray());
                    default:
                        return "ERROR: Unknown Log Item Type " + LogItemType.ToString();
                }
            }
            private set
            {
                _messageText = value;
            }
        }
        public string LogMessage => FormatLogMessage();
        public string XmlLogMessage => FormatXmlLogMessage();

        public LogItemModel(int itemNo, string classText, string typeText, string messageText)
        {
            TimeStamp = DateTime.Now;

            LogItemType = LogItemTypes.Misc;

            ItemNo = itemNo;
            ClassText = classText;
            TypeText = typeText;
            MessageText = messageText;
            Parameters = null;
            Response = null;
            _exception = null;
        }

        public LogItemModel(int itemNo, string rpcName, object parameters, object response, List<TimeSpan?> executeTimesList = null)
        {
            TimeStamp = DateTime.Now;

            LogItemType = LogItemTypes.RPC;

            ItemNo = itemNo;
            ClassText = "RPC";
            TypeText = rpcName;
            // The setter only stores into _messageText, which the RPC kind never reads.
            MessageText = null;
            Parameters = parameters;
            Response = response;
            ExecutionTimesList = executeTimesList;
            _exception = null;
        }

        public LogItemModel(int itemNo, string className, string methodName, Exception ex)
        {
            TimeStamp = DateTime.Now;

            LogItemType = LogItemTypes.EXCEPTION;

            ItemNo = itemNo;
            ClassText = "ERROR";
            TypeText = className + "." + methodName;
            MessageText = null;
            Parameters = null;
            Response = null;
            _exception = ex;
        }

        public LogItemModel(int itemNo, string classText, string typeText, List<string> compositeLog)
        {
            TimeStamp = DateTime.Now;

            LogItemType = LogItemTypes.COMPOSITE;

            ItemNo = itemNo;
            ClassText = classText;
            TypeText = typeText;
            _compositeLog = compositeLog;
            Parameters = null;
            Response = null;
            _exception = null;
        }

        public LogItemModel(System.Xml.XmlNode itemNode)
        {
            // A missing or non-numeric TraceSeq attribute makes this line throw.
            ItemNo = int.Parse(itemNode.Attributes["TraceSeq"].Value);

            System.Xml.XmlNode attribute = itemNode.FirstChild;

            // An element with no child nodes becomes an exception entry about the corruption,
            // timestamped now.
            if (attribute == null)
            {
                TimeStamp = DateTime.Now;

                LogItemType = LogItemTypes.EXCEPTION;

                ClassText = "ERROR";
                TypeText = this.GetType().Name + ".constructor";
                MessageText = null;
                Parameters = null;
                Response = null;
                _exception = new Exception("Corrupt Log Entry, no inner details are present.");
            }
            else
            {
                // Children are matched by their Index attribute: 0 class, 1 type, 2 timestamp, 3
                // message; other values are ignored. Here the kind stays at the enum's first
                // value, Misc. Any field without a child keeps its default: null text or
                // DateTime.MinValue.
                while (attribute != null)
                {
                    // Every child must carry an Index attribute.
                    string index = attribute.Attributes["Index"].Value;
                    switch (index)
                    {
                        case "0":
                            ClassText = attribute.InnerText;
                            break;
                        case "1":
                            TypeText = attribute.InnerText;
                            break;
                        case "2":
                            // Convert.ToDateTime parses using the current culture.
                            TimeStamp = Convert.ToDateTime(attribute.InnerText);
                            break;
                        case "3":
                            MessageText = attribute.InnerText;
                            break;
                    }
                    attribute = attribute.NextSibling;
                }
            }
        }

        enum LogItemTypes
        {
            Misc,
            RPC,
            EXCEPTION,
            COMPOSITE,
        }


        /// <summary>
        /// Produces header lines, a blank line, the body and then an 80-underscore rule, joined
        /// with line feeds.
        /// </summary>
        private string FormatLogMessage()
        {
            List<string> lst = new List<string>();

            FormatHeader(lst, includeLogTime: true);

            FormatMessage(lst);

            FormatFooter(lst);

            return string.Join("\n", lst.ToArray());
        }

        private void FormatFooter(List<string> builder)
        {
            builder.Add(FormatSubHeader(""));
        }

        private void FormatHeader(List<string> builder, bool includeLogTime = true)
        {
            if (includeLogTime)
            {
                var dtm = this.TimeStamp.ToString("dd-MMM-yyyy HH:mm:ss.fff");
                builder.Add($"Logged at {dtm}");
                builder.Add("");
            }

            switch (LogItemType)
            {
                case LogItemTypes.EXCEPTION:
                    builder.Add($"ERROR Logged in the {TypeText} method.");
                    break;
                case LogItemTypes.COMPOSITE:
                    break;
                case LogItemTypes.RPC:
                    builder.Add("RPC: " + TypeText);
                    // Times are numbered from 1. For 1.5 seconds and a null entry the lines read
                    // "1: 00:00:01.5000000" and "2: Unrecorded".
                    if (ExecutionTimesList != null && ExecutionTimesList.Count > 0)
                    {
                        builder.Add("    Execution Time(s): ");
                        for (int ndx = 0; ndx < ExecutionTimesList.Count; ndx++)
                            builder.Add(string.Format("        {0}: {1}", ndx + 1, ExecutionTimesList[ndx].HasValue ? ExecutionTimesList[ndx].Value.ToString() : "Unrecorded"));
                    }
                    break;
                case LogItemTypes.Misc:
                    break;
            }
        }

        private void FormatMessage(List<string> builder)
        {
            // Split always returns at least one element, so the blank separator line is always
            // added.
            var lines = MessageText.Split('\n').ToList();
            if (lines.Count > 0)
                builder.Add("");
            foreach (string line in lines)
            {
                // Lines starting with five underscores are the rules from FormatSubHeader, and
                // each gets a blank line before it.
                if (line.StartsWith(new string('_', 5)))
                    builder.Add("");

                builder.Add(line);
            }
        }

        string FormatSubHeader(string text)
        {
            // Pads both sides with (80 - length) / 2 underscores. "Exception Report" (16) gets 32
            // per side, 80 in all. "Results" (7) gets 36 per side, 79 in all. Text longer than 81
            // characters gives a negative count, which the string constructor rejects.
            string underline = new string('_', (80 - text.Length) / 2);

            return underline + text + underline;
        }

        private string FormatXmlLogMessage()
        {
            List<string> lst = new List<string>();

            FormatHeader(lst, includeLogTime: false);

            FormatMessage(lst);

            FormatFooter(lst);

            return string.Join("\n", lst.ToArray());
        }

        private string ParseException()
        {
            List<string> results = new List<string>();

            // tabCount is shared by the recursion and reset here, so each report starts at the
            // left margin.
            tabCount = 0;
            ParseException(results, _exception);

            return string.Join("\n", results.ToArray());
        }

        private int tabCount = 0;
        private void ParseException(List<string> results, Exception ex)
        {
            results.Add(FormatSubHeader("Exception Report"));

            // Each inner exception is indented one tab more than its parent.
            string tabs = tabCount == 0 ? string.Empty : new string('\t', tabCount);
            results.Add(tabs + "           Name: " + ex.GetType().Name);
            results.Add(tabs + "        Message: " + ex.Message);
            results.Add(tabs + "         Source: " + ex.Source);
            results.Add(tabs + "    Target Site: " + ex.TargetSite?.ToString());
            if (ex.Data.Count > 0)
            {
                results.Add(tabs + "           Data: ");
                foreach (System.Collections.DictionaryEntry item in ex.Data)
                    results.Add(tabs + "\t" + item.Key?.ToString() + " : " + item.Value?.ToString());
            }
            if (ex.InnerException != null)
            {
                results.Add(tabs + "Inner Exception: ");
                // The finally restores the depth even when formatting an inner exception throws.
                tabCount++;
                try
                {
                    ParseException(results, ex.InnerException);
                }
                finally
                {
                    tabCount--;
                }
            }
            // Only the outermost exception prints a stack trace, and there tabs is empty.
            if (tabCount == 0 && !string.IsNullOrEmpty(ex.StackTrace))
            {
                results.Add(tabs + "    Stack Trace: ");

                // The trace is cut at each "at ", giving one piece per frame. A piece containing "
                // in " prints as a method line and, one tab deeper, a location line.
                var parts = ex.StackTrace.Split( new string[] {"at " }, StringSplitOptions.None);
                foreach (var item in parts)
                {
                    if (string.IsNullOrEmpty(item.Trim())) continue;

                    if (item.Contains(" in "))
                    {
                        // Only the text before and immediately after the first " in " is printed.
                        var innerParts = item.Split(new string[] { " in " }, StringSplitOptions.None);
                        results.Add(tabs + "    \t\tat " + innerParts[0]);
                        results.Add(tabs + "    \t\t\tin " + innerParts[1]);
                    }
                    else
                        results.Add(tabs + "    \t\tat " + item);
                }
            }
        }

        private string ParseRPC()
        {
            List<string> results = new List<string>();

            ParseRPCParameters(results);
            ParseRPCResponse(results);

            return string.Join("\n", results.ToArray());
        }

        private void ParseRPCParameters(List<string> builder)
        {
            builder.Add(FormatSubHeader("Parameters"));

            // Accepted shapes are null, a string, or a Dictionary<int, object> whose values are
            // string arrays, string-to-string dictionaries or strings. Anything else is reported
            // by its type name.
            if (this.Parameters == null)
            {
                builder.Add("<none>");
            }
            else if (this.Parameters is string)
            {
                string parms = (string)Parameters;
                builder.Add(string.IsNullOrEmpty(parms) ? "<none>" : parms);
            }
            else if (this.Parameters is Dictionary<int, object>)
            {
                Dictionary<int, object> dict = (Dictionary<int, object>)Parameters;
                if (dict.Count == 0)
                {
                    builder.Add("<none>");
                }
                else
                {
                    foreach (var item in dict)
                    {
                        string key = item.Key.ToString();
                        object value = item.Value;

                        if (value is string[])
                        {
                            // For key 2 holding {"A","B"} the output is "#2:" followed by "   A"
                            // and "   B".
                            builder.Add(string.Format("#{0}:", key));
                            var lst = (string[])value;
                            foreach (var item1 in lst)
                                builder.Add("   " + item1);
                        }
                        else if (value is Dictionary<string, string> )
                        {
                            builder.Add(string.Format("#{0}:", key));
                            var dict1 = (Dictionary<string, string>)value;
                            foreach (var fld in dict1)
                            {
                                string fldNo = fld.Key;
                                string fldValue = fld.Value;
                                builder.Add(string.Format("   {0}: {1}", fldNo, fldValue));
                            }
                        }
                        else if (value is string)
                        {
                            builder.Add(string.Format("#{0}:  {1}",
                                string.IsNullOrEmpty(key) ? "??" : key,
                                (string)value));
                        }
                        else
                        {
                            // A null value also reaches this branch and is reported as
                            // "<null>".
                            builder.Add(string.Format("#{0}: Unsupported RPC parameter type: {1}",
                                key,
                                value?.GetType().Name ?? "<null>"));
                        }
                    }
                }
            }
            else
            {
                builder.Add(string.Format("Unsupported RPC parameter list type: {0}",
                    this.Parameters.GetType().Name));
            }
        }

        private void ParseRPCResponse(List<string> builder)
        {
            builder.Add(FormatSubHeader("Results"));
            try
            {
                // A null Response is neither a string nor an array, so it reaches the last branch.
                // The exception thrown there is caught below and written as an error line.
                if (Response is string)
                {
                    string result = (string)Response;
                    if (string.IsNullOrEmpty(result))
                        builder.Add("The RPC returned an empty string.");
                    else if (result[result.Length - 1] == (char)0x1F)
                    {
                        // A trailing 0x1F character is removed and the rest is split on 0x1E, one
                        // line per piece. For A, 0x1E, B, 0x1F the lines are "A" and "B".
                        result = result.Substring(startIndex: 0, result.Length - 1);
                        var lines = result.Split((char)0x1E);
                        foreach (var item in lines)
                            builder.Add(ReplaceBadStuff(item));
                    }
                    else builder.Add(ReplaceBadStuff(result));
                }
                else if (Response is string[])
                {
                    var lst = (string[])Response;
                    builder.Add("Array [" + lst.Length.ToString() + "]");
                    if (lst.Length == 0)
                        builder.Add("The RPC returned an empty array.");
                    else
                    {
                        // Array elements are numbered from 0.
                        int count = 0;
                        foreach (var item in lst)
                            builder.Add(string.Format("  #{0}: {1}", count++, ReplaceBadStuff(item)));
                    }

                }
                else
                {
                    builder.Add(string.Format("Unsupported response type: {0}",
                        Response.GetType().Name));
                }
            }
            catch (Exception ex)
            {
                builder.Add("LogText Error RPC Processing Results: " + ex.Message);
            }
        }


        /// <summary>
        /// Codes 0x0A, 0x0C and 0x0D have no entry, so line feeds, form feeds and carriage returns
        /// pass through unchanged.
        /// </summary>
        Dictionary<int, string> ControlCodeMap = new Dictionary<int, string>()
            {
                { 0x00, "[NUL]" },
                { 0x01, "[SOH]" },
                { 0x02, "[STX]" },
                { 0x03, "[ETX]" },
                { 0x04, "[EOT]" },
                { 0x05, "[ENQ]" },
                { 0x06, "[ACK]" },
                { 0x07, "[BEL]" },
                { 0x08, "[BS]" },
                { 0x09, "[HT]" },
                { 0x0B, "[VT]" },
                { 0x0E, "[SO]" },
                { 0x0F, "[SI]" },
                { 0x10, "[DLE]" },
                { 0x11, "[DC1]" },
                { 0x12, "[DC2]" },
                { 0x13, "[DC3]" },
                { 0x14, "[DC4]" },
                { 0x15, "[NAK]" },
                { 0x16, "[SYN]" },
                { 0x17, "[ETB]" },
                { 0x18, "[CAN]" },
                { 0x19, "[EM]" },
                { 0x1A, "[SUB]" },
                { 0x1B, "[ESC]" },
                { 0x1C, "[FS]" },
                { 0x1D, "[GS]" },
                { 0x1E, "[RS]" },
                { 0x1F, "[1F]" },
            };

        /// <summary>
        /// Does one Replace per map entry. Order doesn't matter, because no replacement text
        /// contains a control character.
        /// </summary>
        private string ReplaceBadStuff(string source)
        {
            foreach (var item in ControlCodeMap)
                source = source.Replace(((char)item.Key).ToString(), item.Value);

            return source;

        }

        public void AddToComposite(string logText)
        {
            // Only composite entries hold a line list; any other kind throws instead of appending.
            if (LogItemType != LogItemTypes.COMPOSITE)
                throw new Exception("Cannot write to the Composite Log, Log Item is NOT the Composite Log Type.");

            _compositeLog.Add(logText);
        }
    }
}
