/*
 * Defines a UI table row whose fields are filled by column name, and a table that can also look
 * rows up by their name string once Init has run.
 */
using System.Collections.Generic;

namespace Game
{

public class UIItem : _TableItem
{
    public int id;
    public string name;
    public string resource;
    public int depthType;
    public int fixDepth;
    public int canOpenMulty;
    public int group;
    public int changeSceneDestroy;

    /// <summary>
    /// Each column is mapped to the field of the same name.
    /// </summary>
    public override void CollectFields(FieldPairTable fields)
    {
        fields.addField(this, "id", "id");
        fields.addField(this, "name", "name");
        fields.addField(this, "depthType", "depthType");
        fields.addField(this, "fixDepth", "fixDepth");
        fields.addField(this, "canOpenMulty", "canOpenMulty");
        fields.addField(this, "group", "group");
        fields.addField(this, "resource", "resource");
        fields.addField(this, "changeSceneDestroy", "changeSceneDestroy");
    }
}

public class UITable : _Table<UIItem>
{
    Dictionary<string, UIItem> mDic = new Dictionary<string, UIItem>();

    public UITable()
        : base(new Dictionary<int, UIItem>())
    {
    }

    public override void Init(TableInitType type)
    {
        base.Init(type);
        foreach (var item in items)
        {
            // Dictionary.Add throws on a repeated key, so every row's name must be unique. mDic is
            // not cleared first, so a second Init would re-add the same names.
            mDic.Add(item.name, item);
        }
    }
    public UIItem this[string name]
    {
        get 
        {
            UIItem item;
            // An unknown name returns null instead of throwing. Before Init, mDic is empty, so
            // every lookup returns null.
            if (mDic.TryGetValue(name, out item))
                return item;
            return null;
        }
    }
}
}
