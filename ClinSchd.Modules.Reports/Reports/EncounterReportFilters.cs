/*
 * Turns a report-filter XML tree into nested filter objects whose Name and Value are worked out
 * from attributes on every read. A VAFacility node becomes the root, and its ReportType children
 * that have child nodes become report type filters. Their non-empty children become date aggregate
 * filters, which turn every child into a date filter. In each constructor the base constructor
 * first stores the node and builds the children, and then the node's own name is checked, throwing
 * on a mismatch. Date filters take their period type from the parent's DateAgg attribute and turn
 * their name into a start-date string.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace ClinSchd.Modules.Reports.Reports
{
    public abstract class BaseFilter
    {
        protected XmlNode _node;
        public BaseFilter(XmlNode node)
        {
            _node = node;
            // LoadChildren runs here, before the derived constructor body. So the child
            // constructors' own name checks fire before this node's ValidateNode does.
            LoadChildren();
        }
        protected abstract string GetName();
        public string Name { get { return GetName(); } }
        protected abstract string GetValue();
        public XmlNode Node { get { return _node; } }
        protected abstract void LoadChildren();
        public string Value { get { return GetValue(); } }
        /// <summary>
        /// This is an exact, case-sensitive match on the node name. The message includes the full
        /// type name that the caller passes.
        /// </summary>
        protected void ValidateNode(string nodeName, string className) { if (_node.Name != nodeName) { throw new Exception(_node.Name + " is an invalid XML Node for the " + className + " class."); } }
    }

    public class DateAggregateFilter : BaseFilter
    {
        protected IList<DateFilter> List;
        public DateAggregateFilter(XmlNode node)
            : base(node)
        {
            ValidateNode("DateAggregate", this.GetType().ToString());
        }
        public IList<DateFilter> SubFilterList { get { return List; } }
        protected override string GetName()
        {
            return _node == null ? "" : _node.Attributes["DateAgg"].Value;
        }
        protected override string GetValue()
        {
            // Returns the first letter of DateAgg, upper-cased, so an attribute starting with "m"
            // gives "M". An empty attribute makes Substring throw.
            return _node == null ? "" : Name.Substring(0, 1).ToUpper();
        }
        protected override void LoadChildren()
        {
            List = new List<DateFilter>();
            if (_node.HasChildNodes)
            {
                // Every child node, whatever its kind, becomes a DateFilter, so any child not
                // named Date throws from its constructor.
                foreach (XmlNode node in _node.ChildNodes)
                {
                    List.Add(new DateFilter(node));
                }
            }
        }
    }
    public class DateFilter : BaseFilter
    {
        public string ActivityDate { get; private set; }
        /// <summary>
        /// Returns the parent's first DateAgg character without upper-casing it. GetValue's cases
        /// therefore match only when the attribute starts with an upper-case Y, Q, M, W or D.
        /// </summary>
        public string DateAggregate { get { return _node == null ? "" : _node.ParentNode.Attributes["DateAgg"].Value.Substring(0, 1); } }
        public string BeginDate
        {
            get
            {
                // In version 1 this is the start of the named period, the same string EndDate
                // returns. In version 2 the attribute is read directly and GetValue is not
                // involved.
                switch (Version)
                {
                    case 1:
                        return GetValue();
                    case 2:
                        return Node.Attributes["BeginDate"].Value;
                    default:
                        throw new Exception(Version.ToString() + " is an unknown xml version");
                };
            }
        }
        public string EndDate
        {
            get
            {
                switch (Version)
                {
                    case 1:
                        return GetValue();
                    case 2:
                        return Node.Attributes["EndDate"].Value;
                    default:
                        throw new Exception(Version.ToString() + " is an unknown xml version");
                };
            }
        }
        /// <summary>
        /// A node is version 1 when it has neither BeginDate nor EndDate, and version 2 if either
        /// is present. Version 2 then needs both attributes, because reading a missing one's Value
        /// throws.
        /// </summary>
        public int Version 
        { 
            get 
            { 
                return Node.Attributes["BeginDate"]==null && Node.Attributes["EndDate"]==null
                           ? 1
                           : 2;
            } 
        }

        public DateFilter(XmlNode node)
            : base(node)
        {
            ValidateNode("Date", this.GetType().ToString());
        }
        protected override string GetName()
        {
            switch (Version)
            {
                case 1:
                    // For year aggregates the year is characters 6 to 9 of DateName, so DateName
                    // needs at least ten characters. Other aggregates use DateName whole.
                    if (DateAggregate == "Y")
                        return _node == null ? "" : _node.Attributes["DateName"].Value.Substring(6, 4);
                    else
                        return _node == null ? "" : _node.Attributes["DateName"].Value;
                case 2:
                // The name is the two attribute values joined by a hyphen, so begin b and end e
                // give "b-e".
                return BeginDate + "-" + EndDate;
                default:
                    throw new Exception(Version.ToString() + " is an unknown xml version");
            }
        }
        protected override string GetValue()
        {
            if (_node == null)
                return "";

            string[] spl;

            // Maps the period name to the first day of the period as MM/01/year text. For example,
            // "Q3-yyyy" gives "07/01/yyyy" and "Mar yyyy" gives "03/01/yyyy".
            switch (DateAggregate)
            {
                // A year name holds just the year, so the result is the first of January of that
                // year.
                case "Y":
                    return "01/01/" + Name;
                case "Q":
                    // The name needs exactly one hyphen, with Q1 to Q4 before it and the year
                    // after it; anything else throws.
                    spl = Name.Split(new char[] { '-' });
                    if (spl.Length == 2)
                    {
                        switch (spl[0])
                        {
                            case "Q1":
                                return "01/01/" + spl[1];
                            case "Q2":
                                return "04/01/" + spl[1];
                            case "Q3":
                                return "07/01/" + spl[1];
                            case "Q4":
                                return "10/01/" + spl[1];
                            default:
                                throw new Exception("\"" + spl[0] + "\" is an unknown Date Name for a Quarter Date Filter.");
                        }
                    }
                    else
                    {
                        throw new Exception("\"" + Name + "\" is an invalid Quarter Aggregate Date Name value.");
                    }
                case "M":
                    // The name needs exactly one space, with a capitalized three-letter English
                    // month abbreviation before it; other names throw.
                    spl = Name.Split(new char[] { ' ' });
                    if (spl.Length == 2)
                    {
                        switch (spl[0])
                        {
                            case "Jan":
                                return "01/01/" + spl[1];
                            case "Feb":
                                return "02/01/" + spl[1];
                            case "Mar":
                                return "03/01/" + spl[1];
                            case "Apr":
                                return "04/01/" + spl[1];
                            case "May":
                                return "05/01/" + spl[1];
                            case "Jun":
                                return "06/01/" + spl[1];
                            case "Jul":
                                return "07/01/" + spl[1];
                            case "Aug":
                                return "08/01/" + spl[1];
                            case "Sep":
                                return "09/01/" + spl[1];
                            case "Oct":
                                return "10/01/" + spl[1];
                            case "Nov":
                                return "11/01/" + spl[1];
                            case "Dec":
                                return "12/01/" + spl[1];
                            default:
                                throw new Exception("\"" + spl[0] + "\" is an unknown Date Name for a Month Date Filter.");
                        }
                    }
                    else
                    {
                        throw new Exception("\"" + Name + "\" is an invalid Month Aggregate Date Name value.");
                    }
                case "W":
                // W and D aggregates return the name unchanged. Any other letter, including a
                // lower-case one, throws.
                case "D":
                    return Name;
                default:
                    throw new Exception("\"" + DateAggregate + "\" is an invalid Date Aggregate value.");
            }
        }
        protected override void LoadChildren() { }
    }

    public class FilterRoot : BaseFilter
    {
        protected IList<ReportTypeFilter> List;
        public FilterRoot(XmlNode node)
            : base(node)
        {
            ValidateNode("VAFacility", this.GetType().ToString());
        }
        public IList<ReportTypeFilter> SubFilterList { get { return List; } }
        protected override string GetName()
        {
            return _node == null ? "" : _node.Attributes["Name"].Value;
        }
        protected override string GetValue()
        {
            return _node == null ? "" : _node.Attributes["ID"].Value;
        }
        /// <summary>
        /// Only ReportType children that have child nodes of their own are kept. Other children are
        /// skipped without error.
        /// </summary>
        protected override void LoadChildren()
        {
            List = new List<ReportTypeFilter>();
            if (_node.HasChildNodes)
            {
                foreach (XmlNode node in _node.ChildNodes)
                {
                    if (node.Name == "ReportType")
                    {
                        if (node.HasChildNodes)
                        {
                            List.Add(new ReportTypeFilter(node));
                        }
                    }
                }
            }
        }
    }

    public class ReportTypeFilter : BaseFilter
    {
        protected IList<DateAggregateFilter> List;
        public ReportTypeFilter(XmlNode node)
            : base(node)
        {
            ValidateNode("ReportType", this.GetType().ToString());
        }
        public IList<DateAggregateFilter> SubFilterList { get { return List; } }
        protected override string GetName()
        {
            return _node == null ? "" : _node.Attributes["ReportType"].Value;
        }
        protected override string GetValue()
        {
            // Returns the upper-cased first letter of the ReportType attribute. An empty attribute
            // makes Substring throw.
            return _node == null ? "" : Name.Substring(0, 1).ToUpper();
        }
        protected override void LoadChildren()
        {
            List = new List<DateAggregateFilter>();
            if (_node.HasChildNodes)
            {
                foreach (XmlNode node in _node.ChildNodes)
                {
                    // Childless children are skipped. Any child that has children must be a
                    // DateAggregate node, or its constructor throws.
                    if (node.HasChildNodes)
                    {
                        List.Add(new DateAggregateFilter(node));
                    }
                }
            }
        }
    }
}
