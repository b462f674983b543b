// Stands in for the Parse SDK's ParseQuery<T>: each Where*/OrderByDescending/Skip/Limit gives a
// new query; FindAsync, FirstAsync and CountAsync evaluate it over the server's rows
// (ParseServer). Numbers compare by value whatever their type, strings ordinally, dates by time.
// As on the real server a find returns at most 100 rows unless Limit says otherwise, and
// FirstAsync fails with ObjectNotFound when nothing matches.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseQuery<T> where T : ParseObject
	{
		readonly string m_class_name;
		List<Func<Dictionary<string, object>, bool>> m_filters = new List<Func<Dictionary<string, object>, bool>>();
		string m_order_key;
		int m_skip;
		int m_limit = 100;

		public ParseQuery(string className)
		{
			m_class_name = className;
		}

		ParseQuery<T> Copy()
		{
			var query = (ParseQuery<T>)MemberwiseClone();
			query.m_filters = new List<Func<Dictionary<string, object>, bool>>(m_filters);
			return query;
		}

		ParseQuery<T> Where(string key, Func<object, bool> test)
		{
			var query = Copy();
			query.m_filters.Add(row => { object value; return row.TryGetValue(key, out value) && test(value); });
			return query;
		}

		public ParseQuery<T> WhereEqualTo(string key, object value)
		{
			return Where(key, v => Compare(v, value) == 0);
		}

		public ParseQuery<T> WhereExists(string key)
		{
			return Where(key, v => v != null);
		}

		public ParseQuery<T> WhereGreaterThan(string key, object value)
		{
			return Where(key, v => Compare(v, value) > 0);
		}

		public ParseQuery<T> WhereLessThanOrEqualTo(string key, object value)
		{
			return Where(key, v => Compare(v, value) <= 0);
		}

		// Rows whose key equals keyInQuery of some row that the other query matches.
		public ParseQuery<T> WhereMatchesKeyInQuery<TOther>(string key, string keyInQuery, ParseQuery<TOther> query) where TOther : ParseObject
		{
			return Where(key, v => query.Matching().Any(other => { object o; return other.TryGetValue(keyInQuery, out o) && Compare(v, o) == 0; }));
		}

		public ParseQuery<T> OrderByDescending(string key)
		{
			var query = Copy();
			query.m_order_key = key;
			return query;
		}

		public ParseQuery<T> Skip(int count)
		{
			var query = Copy();
			query.m_skip = count;
			return query;
		}

		public ParseQuery<T> Limit(int count)
		{
			var query = Copy();
			query.m_limit = count;
			return query;
		}

		public Task<IEnumerable<T>> FindAsync()
		{
			return ParseServer.Answer(() => Found().ToList().AsEnumerable());
		}

		public Task<T> FirstAsync()
		{
			return ParseServer.Answer(() =>
			{
				var first = Found().FirstOrDefault();
				if (first == null)
					throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No " + m_class_name + " row matches the query.");
				return first;
			});
		}

		public Task<int> CountAsync()
		{
			return ParseServer.Answer(() => Matching().Count());
		}

		// Called inside ParseServer.Answer, which holds the server's lock.
		IEnumerable<Dictionary<string, object>> Matching()
		{
			return ParseServer.Rows(m_class_name).Where(row => m_filters.All(filter => filter(row)));
		}

		IEnumerable<T> Found()
		{
			var rows = Matching();
			if (m_order_key != null)
				rows = rows.OrderByDescending(row => { object v; row.TryGetValue(m_order_key, out v); return v; }, Comparer<object>.Create(Order));
			return rows.Skip(m_skip).Take(m_limit).Select(row => (T)new ParseObject(m_class_name).Load(row));
		}

		// A missing or null value sorts lowest.
		static int Order(object a, object b)
		{
			if (a == null || b == null)
				return (a == null ? 0 : 1) - (b == null ? 0 : 1);
			return Compare(a, b) ?? 0;
		}

		// null when the two values cannot be compared.
		static int? Compare(object a, object b)
		{
			if (a == null || b == null)
				return a == b ? 0 : (int?)null;
			if (IsNumber(a) && IsNumber(b))
				return Convert.ToDouble(a).CompareTo(Convert.ToDouble(b));
			if (a is string && b is string)
				return string.CompareOrdinal((string)a, (string)b);
			if (a is DateTime && b is DateTime)
				return ((DateTime)a).CompareTo((DateTime)b);
			if (a is bool && b is bool)
				return ((bool)a).CompareTo((bool)b);
			return Equals(a, b) ? 0 : (int?)null;
		}

		static bool IsNumber(object value)
		{
			return value is int || value is long || value is float || value is double || value is short || value is byte || value is decimal;
		}
	}
}
