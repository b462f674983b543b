// Stands in for the Parse SDK's ParseObject: one row of a class on the server (ParseServer).
// SaveAsync inserts the row (new objectId) when it has no objectId, else writes its fields into
// the stored row with that objectId.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Parse
{
	public class ParseObject
	{
		readonly Dictionary<string, object> m_fields = new Dictionary<string, object>();

		public ParseObject(string className)
		{
			ClassName = className;
		}

		public string ClassName { get; private set; }
		public string ObjectId { get; private set; }

		public object this[string key]
		{
			get { return m_fields[key]; }
			set { m_fields[key] = value; }
		}

		public bool ContainsKey(string key)
		{
			return m_fields.ContainsKey(key);
		}

		public ICollection<string> Keys
		{
			get { return m_fields.Keys; }
		}

		public static ParseQuery<ParseObject> GetQuery(string className)
		{
			return new ParseQuery<ParseObject>(className);
		}

		public static ParseObject CreateWithoutData(string className, string objectId)
		{
			return new ParseObject(className) { ObjectId = objectId };
		}

		public Task SaveAsync()
		{
			return ParseServer.Answer(() =>
			{
				var rows = ParseServer.Rows(ClassName);
				Dictionary<string, object> row;
				if (ObjectId == null)
				{
					row = new Dictionary<string, object>();
					row["objectId"] = Guid.NewGuid().ToString("N").Substring(0, 10);
					rows.Add(row);
				}
				else
				{
					row = rows.Find(r => (string)r["objectId"] == ObjectId);
					if (row == null)
						throw new ParseException(ParseException.ErrorCode.ObjectNotFound, "No " + ClassName + " row " + ObjectId);
				}
				foreach (var field in m_fields)
					row[field.Key] = field.Value;
				Load(row);
				return true;
			});
		}

		internal ParseObject Load(Dictionary<string, object> row)
		{
			foreach (var field in row)
			{
				if (field.Key == "objectId")
					ObjectId = (string)field.Value;
				else
					m_fields[field.Key] = field.Value;
			}
			return this;
		}
	}
}
