/*
 * Turns a report template's filtering and charts strings into dictionaries and hands them to the
 * subclass's Generate, which fills the ReportDocument. Subclasses read typed filter values with
 * the Parse helpers, narrow their queries with the QueryBy overloads, and write a readable filter
 * summary with the CreateFilterText helpers and ShowFilterText. Across these helpers a null value
 * or list means the filter is absent, and NONE_ID in an id list also asks for items with no
 * related object. GetData exports the finished document as bytes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Text;
using CommonControlLib.Brands;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using PropertiesHelper.Resources.Captions;

namespace ObnoLix.Reports
{
    /// <summary>
    /// Base of the report generators: parses the template's filtering and charts strings ("Key=Value;..."),
    /// builds the filtered queries and the filter description, and gives the generated report's data.
    /// </summary>
    public abstract class ReportGenerator
    {
        #region Protected variables

        /// <summary>
        /// The id that a "None" entry of an id list stands for (no scanner, no user).
        /// </summary>
        protected const int NONE_ID = -1;

        /// <summary>
        /// Template category of the report, set by the subclass.
        /// </summary>
        protected ReportTemplateCategory _category;
        /// <summary>
        /// Name of the brand's header section: the configured brand name followed by Header.
        /// </summary>
        protected string _brandHeaderName = BrandConfManager.Instance.Read(BrandConfManager.BRAND_NAME) + "Header";
        /// <summary>
        /// Whether any chart section is shown; subclasses set it while they choose charts.
        /// </summary>
        protected bool _areGraphsShown;

        #endregion

        #region Public methods

        /// <summary>
        /// The report document associated with this generator.
        /// </summary>
        public abstract ReportDocument ReportDocument { get; }

        /// <summary>
        /// Generates the report from the template's filtering and charts strings.
        /// </summary>
        /// <param name="filtering">Filters as "Key=Value;Key=Value;".</param>
        /// <param name="charts">Charts as "Key=Value;Key=Value;"; null gives the default charts.</param>
        /// <returns>The report after adding all the information.</returns>
        public ReportDocument Generate(string filtering, string charts)
        {
            // Only a null charts string gets the defaults; an empty one parses to no charts.
            return Generate(ParseDictionary(filtering), ParseDictionary(charts ?? GetDefaultCharts()));
        }

        /// <summary>
        /// The generated report, as saved in the report data.
        /// </summary>
        public byte[] GetData()
        {
            using (var stream = new MemoryStream())
            {
                // The document is exported in the Crystal Reports format and copied into a byte
                // array.
                ReportDocument.ExportToStream(ExportFormatType.CrystalReport).CopyTo(stream);
                return stream.ToArray();
            }
        }

        #endregion

        #region Protected methods

        protected abstract ReportDocument Generate(Dictionary<string, string> filters, Dictionary<string, string> charts);

        /// <summary>
        /// No charts by default; subclasses override this with their own key string.
        /// </summary>
        protected virtual string GetDefaultCharts()
        {
            return string.Empty;
        }

        protected void LocalizeCaptions()
        {
            LocalizeCaptions(ReportDocument);
        }

        /// <summary>
        /// Replaces the captions of the text objects by their localized resources.
        /// </summary>
        protected virtual void LocalizeCaptions(ReportDocument reportDocument)
        {
            foreach (Section section in reportDocument.ReportDefinition.Sections)
            {
                foreach (ReportObject reportObject in section.ReportObjects)
                {
                    TextObject textObject = reportObject as TextObject;
                    if (textObject != null && !string.IsNullOrEmpty(textObject.Text))
                    {
                        // The caption text is used as the resource key, and text with no such
                        // resource keeps its value.
                        string value = CaptionsResources.ResourceManager.GetString(textObject.Text);
                        if (value != null)
                        {
                            textObject.Text = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// The section must contain a text object named FilterText.
        /// </summary>
        protected static void ShowFilterText(string filterText, Section section)
        {
            ((TextObject)section.ReportObjects["FilterText"]).Text = filterText;
        }

        protected static string ParseString(Dictionary<string, string> filters, string key)
        {
            string value;
            // A key with an empty value counts as absent.
            return filters.TryGetValue(key, out value) && !string.IsNullOrEmpty(value) ? value : null;
        }

        protected static List<int> ParseIntList(Dictionary<string, string> filters, string key)
        {
            string value = ParseString(filters, key);
            // Ids are comma separated with spaces trimmed, so "3, 5" gives 3 and 5. An entry that
            // is not an integer throws FormatException.
            return value == null ? null : value.Split(',').Select(id => int.Parse(id.Trim())).ToList();
        }

        protected static List<int> ParseIntListWithNone(Dictionary<string, string> filters, string key)
        {
            string value = ParseString(filters, key);
            // Works like ParseIntList, except that an entry "None" becomes NONE_ID, so "None,7"
            // gives -1 and 7.
            return value == null ? null : value.Split(',').Select(id => id.Trim() == "None" ? NONE_ID : int.Parse(id.Trim())).ToList();
        }

        protected static int? ParseInt(Dictionary<string, string> filters, string key)
        {
            int value;
            // A missing or unparsable value gives null rather than throwing.
            return int.TryParse(ParseString(filters, key), out value) ? value : (int?)null;
        }

        protected static double? ParseDouble(Dictionary<string, string> filters, string key)
        {
            double value;
            // Parsed with the invariant culture, so the decimal separator is a point.
            return double.TryParse(ParseString(filters, key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : (double?)null;
        }

        protected static DateTime? ParseDate(Dictionary<string, string> filters, string key)
        {
            DateTime value;
            return DateTime.TryParse(ParseString(filters, key), CultureInfo.InvariantCulture, DateTimeStyles.None, out value) ? value : (DateTime?)null;
        }

        /// <summary>
        /// Parses the end of a date range: a date without time stands for the whole day.
        /// </summary>
        protected static DateTime? ParseDateTo(Dictionary<string, string> filters, string key)
        {
            DateTime? value = ParseDate(filters, key);
            // A value at midnight is moved to 23:59:59 of that day so the range covers the whole
            // day. A value with a time of day is kept as it is.
            return value.HasValue && value.Value.TimeOfDay == TimeSpan.Zero ? value.Value.AddDays(1).AddSeconds(-1) : value;
        }

        protected static Location ParseLocation(Dictionary<string, string> filters, List<Location> locations, string key)
        {
            int? locationId = ParseInt(filters, key);
            // The id is looked up in the given list, not in the database, and an unknown id gives
            // null.
            return locationId.HasValue ? locations.FirstOrDefault(l => l.LocationID == locationId.Value) : null;
        }

        /// <summary>
        /// The ids of the location and of all the locations under it; null (no filtering) for no location.
        /// </summary>
        protected static List<int> GetDescendants(Location ancestor)
        {
            if (ancestor == null)
                return null;

            using (var wrapper = new WebEntityWrapper())
            {
                // All id and parent pairs are read in one query and grouped by parent. The ids
                // list then grows while it is walked, adding each id's children. Example: with 2
                // and 3 under 1 and 4 under 2, ancestor 1 gives 1, 2, 3, 4.
                var children = wrapper.Context.Locations.Select(l => new { l.LocationID, l.ParentID }).ToList().ToLookup(l => l.ParentID, l => l.LocationID);
                var ids = new List<int> { ancestor.LocationID };
                for (int i = 0; i < ids.Count; i++)
                    ids.AddRange(children[ids[i]]);
                return ids;
            }
        }

        protected static IQueryable<T> QueryBy<T, TValue>(IQueryable<T> query, TValue value, Expression<Func<T, bool>> predicate)
        {
            // Null, a nullable without a value, and an empty string all leave the query
            // unfiltered.
            if (value == null || (value is string && ((string)(object)value).Length == 0))
                return query;
            return query.Where(predicate);
        }

        protected static IQueryable<T> QueryBy<T>(IQueryable<T> query, List<int> ids, Expression<Func<T, int>> key)
        {
            return QueryBy(query, ids, null, key, null);
        }

        protected static IQueryable<T> QueryBy<T>(IQueryable<T> query, List<int> ids, Expression<Func<T, int>> key, Expression<Func<T, bool>> none)
        {
            return QueryBy(query, ids, null, key, none);
        }

        /// <summary>
        /// Keeps the items whose key is in the list (where notNull holds), and those where none holds if the list has NONE_ID.
        /// </summary>
        protected static IQueryable<T> QueryBy<T>(IQueryable<T> query, List<int> ids, Expression<Func<T, bool>> notNull, Expression<Func<T, int>> key, Expression<Func<T, bool>> none)
        {
            if (ids == null)
                return query;

            // Membership uses only the real ids; NONE_ID is handled by the none predicate below.
            Expression<Func<T, bool>> predicate = WebEntities.BuildContainsExpression(key, ids.Where(id => id != NONE_ID).ToList());
            // notNull is ANDed in front, so the key is read only where the related object exists.
            if (notNull != null)
                predicate = Combine(notNull, predicate, Expression.AndAlso);
            // Example: ids 5 and NONE_ID, with notNull x.User != null, key x.User.UserID and none
            // x.User == null, give (x.User != null && UserID in {5}) || x.User == null.
            if (none != null && ids.Contains(NONE_ID))
                predicate = Combine(predicate, none, Expression.OrElse);
            return query.Where(predicate);
        }

        protected static void CreateFilterTextEnum(StringBuilder filterText, string caption, List<int> ids, Type enumType)
        {
            // Each id is shown by its localized enum name.
            if (ids != null)
                AppendFilter(filterText, caption, ids.Select(id => GetEnumName(enumType, id)));
        }

        protected static void CreateFilterTextIntList(StringBuilder filterText, string caption, List<int> ids)
        {
            if (ids != null)
                AppendFilter(filterText, caption, ids.Select(id => id == NONE_ID ? NoneText : id.ToString()));
        }

        protected static void CreateFilterTextObject(StringBuilder filterText, string caption, object value)
        {
            // Same absence rule as QueryBy: null values and empty strings are left out.
            if (value != null && !(value is string && ((string)value).Length == 0))
                AppendFilter(filterText, caption, new[] { Convert.ToString(value) });
        }

        protected static void CreateFilterTextDate(StringBuilder filterText, string caption, DateTime? from, DateTime? to)
        {
            // A missing end prints as empty, so a start alone gives "start - ".
            if (from.HasValue || to.HasValue)
                AppendFilter(filterText, caption, new[] { string.Format("{0} - {1}", from, to) });
        }

        protected static void CreateFilterTextUsers(WebEntities context, StringBuilder filterText, string caption, List<int> ids)
        {
            if (ids == null)
                return;

            // Users are read for the listed ids. NONE_ID matches no user, so the None text is
            // appended separately.
            var users = context.Users.Where(WebEntities.BuildContainsExpression<User, int>(u => u.UserID, ids)).ToList();
            AppendFilter(filterText, caption, users.Select(u => u.FirstName + " " + u.LastName).Concat(ids.Contains(NONE_ID) ? new[] { NoneText } : new string[0]));
        }

        protected static void CreateFilterTextLocation(StringBuilder filterText, Location location)
        {
            if (location != null)
                AppendFilter(filterText, CaptionsResources.LOCATION, new[] { location.Name });
        }

        /// <summary>
        /// The localized name of an enum value.
        /// </summary>
        protected static string GetEnumName(Type enumType, int value)
        {
            object enumValue = Enum.ToObject(enumType, value);
            // Falls back to the enum's own name when no localized name exists.
            return PropertiesHelper.Helper.GetStringName(enumValue) ?? enumValue.ToString();
        }

        protected static string NoneText
        {
            get { return PropertiesHelper.Helper.GetStringName("None") ?? "None"; }
        }

        #endregion

        #region Private methods

        private static Dictionary<string, string> ParseDictionary(string values)
        {
            var dictionary = new Dictionary<string, string>();
            // Pairs are split at ';' with empty ones skipped, then each is split at its first '='.
            // Pairs with no key are dropped, and a repeated key keeps its last value. Example:
            // "A=1; B = x;C;A=2" gives A=2 and B=x.
            foreach (string pair in (values ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int index = pair.IndexOf('=');
                if (index > 0)
                    dictionary[pair.Substring(0, index).Trim()] = pair.Substring(index + 1).Trim();
            }
            return dictionary;
        }

        private static void AppendFilter(StringBuilder filterText, string caption, IEnumerable<string> values)
        {
            // Each filter becomes one line, as "caption: a, b".
            filterText.AppendFormat("{0}: {1}", caption, string.Join(", ", values.ToArray())).AppendLine();
        }

        private static Expression<Func<T, bool>> Combine<T>(Expression<Func<T, bool>> left, Expression<Func<T, bool>> right, Func<Expression, Expression, BinaryExpression> operation)
        {
            // The two lambdas have separate parameter objects, so right's parameter is replaced by
            // left's before the bodies are joined. Otherwise the result would refer to a parameter
            // it does not declare.
            Expression rightBody = new ParameterReplacer(right.Parameters[0], left.Parameters[0]).Visit(right.Body);
            return Expression.Lambda<Func<T, bool>>(operation(left.Body, rightBody), left.Parameters);
        }

        private class ParameterReplacer : ExpressionVisitor
        {
            private readonly ParameterExpression m_from;
            private readonly ParameterExpression m_to;

            internal ParameterReplacer(ParameterExpression from, ParameterExpression to)
            {
                m_from = from;
                m_to = to;
            }

            protected override Expression VisitParameter(ParameterExpression node)
            {
                // Matches by reference, so only that exact parameter object is replaced.
                return node == m_from ? m_to : node;
            }
        }

        #endregion
    }
}
