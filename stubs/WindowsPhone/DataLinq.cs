// Stand-in for LINQ to SQL on the phone (System.Data.Linq, its Mapping attributes and
// Microsoft.Phone.Data.Linq.Mapping): a database is one JSON file in the isolated store holding
// the [Column] members of each table's rows; queries run over the rows in memory.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace System.Data.Linq
{
    public class DataContext : IDisposable
    {
        private readonly string _path;
        private readonly JObject _database;
        private readonly List<ITableData> _tables = new List<ITableData>();

        // "isostore:/Db1.sdf" or "Data Source=isostore:/Db1.sdf[;...]" names the file Db1.sdf in the store.
        public DataContext(string connection)
        {
            var source = connection.Split(';')[0].Trim();
            if (source.StartsWith("Data Source=", StringComparison.OrdinalIgnoreCase))
                source = source.Substring("Data Source=".Length).Trim();
            if (source.StartsWith("isostore:", StringComparison.OrdinalIgnoreCase))
                source = source.Substring("isostore:".Length);
            _path = source.TrimStart('/');
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                if (store.FileExists(_path))
                    using (var reader = new StreamReader(store.OpenFile(_path, FileMode.Open, FileAccess.Read, FileShare.Read)))
                        _database = JObject.Parse(reader.ReadToEnd());
            }
            _database = _database ?? new JObject();

            // Fills each Table<T> field and property of the derived context.
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            foreach (var member in GetType().GetFields(all).Cast<MemberInfo>().Concat(GetType().GetProperties(all).Where(p => p.CanWrite)))
            {
                var type = member is FieldInfo ? ((FieldInfo)member).FieldType : ((PropertyInfo)member).PropertyType;
                if (!type.IsGenericType || type.GetGenericTypeDefinition() != typeof(Table<>))
                    continue;
                var table = (ITableData)Activator.CreateInstance(type, all, null, new object[] { _database[type.GetGenericArguments()[0].Name] as JArray }, null);
                _tables.Add(table);
                if (member is FieldInfo) ((FieldInfo)member).SetValue(this, table);
                else ((PropertyInfo)member).SetValue(this, table);
            }
        }

        public bool DatabaseExists()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                return store.FileExists(_path);
        }

        public void CreateDatabase()
        {
            if (DatabaseExists())
                throw new InvalidOperationException("Database already exists: " + _path);
            Write();
        }

        public void DeleteDatabase()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
                store.DeleteFile(_path);
        }

        // Applies pending inserts and deletes, gives new or changed rows a new version and writes
        // every table (rows changed in place included) to the file.
        public void SubmitChanges()
        {
            // No concurrency check is made, and the whole file is rewritten from this context's
            // rows, so a change another context wrote after this one loaded is lost, unlike LINQ
            // to SQL, which raises ChangeConflictException when a row's version has changed.
            foreach (var table in _tables)
                table.Submit();
            foreach (var table in _tables)
                _database[table.Name] = table.Rows();
            Write();
        }

        private void Write()
        {
            using (var store = IsolatedStorageFile.GetUserStoreForApplication())
            {
                var folder = Path.GetDirectoryName(_path);
                if (!string.IsNullOrEmpty(folder))
                    store.CreateDirectory(folder);
                using (var writer = new StreamWriter(store.OpenFile(_path, FileMode.Create)))
                    writer.Write(_database.ToString());
            }
        }

        /// <summary>
        /// Dispose does nothing and the context stays usable afterwards, unlike LINQ to SQL, which
        /// throws ObjectDisposedException on later use.
        /// </summary>
        public void Dispose()
        {
        }
    }

    internal interface ITableData
    {
        string Name { get; }
        void Submit();
        JArray Rows();
    }

    public sealed class Table<T> : IQueryable<T>, ITableData where T : class
    {
        private static readonly MemberInfo[] Columns = typeof(T)
            .GetMembers(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
            .Where(m => (m is FieldInfo || m is PropertyInfo) && m.IsDefined(typeof(Mapping.ColumnAttribute), true)).ToArray();
        private static readonly MemberInfo[] Keys = Columns.Where(m => m.GetCustomAttribute<Mapping.ColumnAttribute>(true).IsPrimaryKey).ToArray();
        private static readonly MemberInfo Version = Columns.FirstOrDefault(m => m.GetCustomAttribute<Mapping.ColumnAttribute>(true).IsVersion);

        private readonly List<T> _rows = new List<T>();
        private readonly IQueryable<T> _query;
        // Each row's columns (version aside) as last loaded or written, to tell changed rows.
        private readonly Dictionary<T, string> _saved = new Dictionary<T, string>(ReferenceEqualityComparer.Instance);
        private readonly List<T> _inserts = new List<T>();
        private readonly List<T> _deletes = new List<T>();

        internal Table(JArray rows)
        {
            foreach (JObject json in rows ?? new JArray())
            {
                var row = Activator.CreateInstance<T>();
                foreach (var column in Columns)
                {
                    var token = json[column.Name];
                    if (token == null) continue;
                    var type = TypeOf(column);
                    SetValue(column, row, type == typeof(Binary) ? (token.Type == JTokenType.Null ? null : new Binary(token.ToObject<byte[]>())) : token.ToObject(type));
                }
                _rows.Add(row);
                _saved[row] = Snapshot(row);
            }
            _query = _rows.AsQueryable();
        }

        public string Name { get { return typeof(T).Name; } }

        public void InsertOnSubmit(T entity)
        {
            _inserts.Add(entity);
        }

        public void DeleteOnSubmit(T entity)
        {
            // An entity that was never loaded or inserted is accepted here without error, unlike
            // LINQ to SQL, which throws InvalidOperationException for an entity that is not
            // attached.
            _deletes.Add(entity);
        }

        void ITableData.Submit()
        {
            foreach (var row in _deletes)
            {
                _rows.Remove(row);
                _saved.Remove(row);
            }
            foreach (var row in _inserts)
            {
                if (_rows.Any(r => Keys.All(k => Equals(GetValue(k, r), GetValue(k, row)))))
                    throw new InvalidOperationException("Cannot add an entity with a key that is already in use.");
                _rows.Add(row);
            }
            _deletes.Clear();
            _inserts.Clear();
            foreach (var row in _rows)
            {
                string saved, now = Snapshot(row);
                if (_saved.TryGetValue(row, out saved) && saved == now)
                    continue;
                _saved[row] = now;
                if (Version != null)
                {
                    var old = (Binary)GetValue(Version, row);
                    SetValue(Version, row, new Binary(BitConverter.GetBytes(old == null ? 1L : BitConverter.ToInt64(old.ToArray(), 0) + 1)));
                }
            }
        }

        JArray ITableData.Rows()
        {
            return new JArray(_rows.Select(row => new JObject(Columns.Select(c => new JProperty(c.Name, ToToken(GetValue(c, row)))))));
        }

        private static string Snapshot(T row)
        {
            return new JArray(Columns.Where(c => c != Version).Select(c => ToToken(GetValue(c, row)))).ToString();
        }

        private static JToken ToToken(object value)
        {
            var binary = value as Binary;
            return binary != null ? new JValue(binary.ToArray()) : value == null ? JValue.CreateNull() : JToken.FromObject(value);
        }

        private static Type TypeOf(MemberInfo m)
        {
            return m is FieldInfo ? ((FieldInfo)m).FieldType : ((PropertyInfo)m).PropertyType;
        }

        private static object GetValue(MemberInfo m, T row)
        {
            return m is FieldInfo ? ((FieldInfo)m).GetValue(row) : ((PropertyInfo)m).GetValue(row);
        }

        private static void SetValue(MemberInfo m, T row, object value)
        {
            if (m is FieldInfo) ((FieldInfo)m).SetValue(row, value);
            else ((PropertyInfo)m).SetValue(row, value);
        }

        public Type ElementType { get { return typeof(T); } }
        public Expression Expression { get { return _query.Expression; } }
        /// <summary>
        /// Queries run as LINQ to Objects over the rows in memory, so methods that LINQ to SQL
        /// cannot translate work here instead of throwing NotSupportedException.
        /// </summary>
        public IQueryProvider Provider { get { return _query.Provider; } }
        public IEnumerator<T> GetEnumerator() { return _rows.ToList().GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
    }

    public sealed class Binary
    {
        private readonly byte[] _bytes;

        public Binary(byte[] value)
        {
            _bytes = (byte[])value.Clone();
        }

        public byte[] ToArray()
        {
            return (byte[])_bytes.Clone();
        }
    }
}

namespace System.Data.Linq.Mapping
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class TableAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class ColumnAttribute : Attribute
    {
        public bool IsPrimaryKey { get; set; }
        public bool IsVersion { get; set; }
        /// <summary>
        /// CanBeNull is read nowhere, so null is stored in any column, unlike a database created by
        /// LINQ to SQL, whose non-nullable columns reject null.
        /// </summary>
        public bool CanBeNull { get; set; }
    }
}

namespace Microsoft.Phone.Data.Linq.Mapping
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IndexAttribute : Attribute
    {
        public string Columns { get; set; }
    }
}
