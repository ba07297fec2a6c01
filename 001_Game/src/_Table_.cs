/*
 * Data tables. A table is read from text: UTF-8, tab-separated, its first line holding the column
 * names. Each later line becomes one row: a new T whose CollectFields binds its fields to columns
 * through a FieldPairTable, which sets them from the line's cells. A row is keyed by the value of
 * the field bound to the "id" column (in any case). Load hands the text to FillData, which
 * subclasses extend to build their own look-ups from the rows; Init runs once all tables are read.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;

namespace Game
{
    public enum TableInitType
    {
        Client,
    }

    public abstract class _TableItem
    {
        public abstract void CollectFields(FieldPairTable fields);
    }

    /// <summary>
    /// Binds a row's fields to the cells of one line. Without a line it sets nothing and only
    /// finds the row's id.
    /// </summary>
    public class FieldPairTable
    {
        Dictionary<string, int> mColumns;
        string[] mCells;

        // The value of the field bound to the id column.
        public int id;

        public FieldPairTable(Dictionary<string, int> columns, string[] cells)
        {
            mColumns = columns;
            mCells = cells;
        }

        // Null for an absent column or an empty cell of a number, which keep the field's value.
        object Value(string column, Type type)
        {
            int i;
            if (mCells == null || !mColumns.TryGetValue(column, out i) || i >= mCells.Length)
                return null;
            if (mCells[i].Length == 0 && type != typeof(string))
                return null;
            return Convert.ChangeType(mCells[i], type, CultureInfo.InvariantCulture);
        }

        static FieldInfo Field(object target, string field)
        {
            return target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        }

        public void addField(object target, string field, string column)
        {
            FieldInfo fi = Field(target, field);
            object v = Value(column, fi.FieldType);
            if (v != null)
                fi.SetValue(target, v);
            if (string.Equals(column, "id", StringComparison.OrdinalIgnoreCase))
                id = Convert.ToInt32(fi.GetValue(target));
        }

        // Sets the elements of the field's array from the columns, one column per element.
        public void addArrayFileds(object target, string field, string[] columns)
        {
            FieldInfo fi = Field(target, field);
            Array array = (Array)fi.GetValue(target);
            for (int i = 0; i < columns.Length; ++i)
            {
                object v = Value(columns[i], fi.FieldType.GetElementType());
                if (v != null)
                    array.SetValue(v, i);
            }
        }
    }

    /// <summary>
    /// What a table loader sees of any table: Load with the table's text, then Init once every
    /// table is read.
    /// </summary>
    public abstract class _Table
    {
        public abstract bool Load(string text);

        public virtual void Init(TableInitType type)
        {
        }

        public virtual void Check(CheckInfo info)
        {
        }
    }

    public class _Table<T> : _Table where T : _TableItem, new()
    {
        Dictionary<int, T> mDic;
        string mText;

        public _Table()
            : this(new Dictionary<int, T>())
        {
        }

        public _Table(Dictionary<int, T> dic)
        {
            mDic = dic;
        }

        // The rows in the order they were read.
        public IEnumerable<T> items { get { return mDic.Values; } }

        public IEnumerable<T> getEnumerator() { return mDic.Values; }

        public int itemCount { get { return mDic.Count; } }

        // Null when no row has the id.
        public T GetItemByID(int id)
        {
            T item;
            mDic.TryGetValue(id, out item);
            return item;
        }

        // Throws KeyNotFoundException when no row has the id.
        public T this[int id] { get { return mDic[id]; } }

        public void AddData(T item)
        {
            FieldPairTable fields = new FieldPairTable(null, null);
            item.CollectFields(fields);
            mDic[fields.id] = item;
        }

        public override bool Load(string text)
        {
            mText = text;
            return FillData();
        }

        /// <summary>
        /// Reads the rows from the text given to Load; a row with an id read before replaces it.
        /// </summary>
        protected virtual bool FillData()
        {
            string[] lines = mText.Split('\n');
            mText = null;
            string[] names = lines[0].TrimStart('\uFEFF').TrimEnd('\r').Split('\t');
            Dictionary<string, int> columns = new Dictionary<string, int>();
            for (int i = 0; i < names.Length; ++i)
                columns[names[i]] = i;

            for (int i = 1; i < lines.Length; ++i)
            {
                string line = lines[i].TrimEnd('\r');
                if (line.Length == 0)
                    continue;
                T item = new T();
                FieldPairTable fields = new FieldPairTable(columns, line.Split('\t'));
                item.CollectFields(fields);
                mDic[fields.id] = item;
            }
            return true;
        }
    }
}
