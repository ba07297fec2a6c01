/*
 * Describes one skill table row of twelve public fields, each read from the column of the same
 * name. CollectFields passes the row, a member name and a column name for every field, in
 * declaration order. time_limit is the only float field, and icon and target are the only strings.
 */
namespace Game
{
    public class Skill_TableItem : _TableItem
    {
        public int id;
        public int nameid;
        public int textid;
        public int stage;
        public int dead_use;
        public int self_use;
        public float time_limit;
        public int use_count;
        public string icon;
        public string target;
        public int ui;
        public int no_target_ui;

        public override void CollectFields(FieldPairTable fields)
        {
            fields.addField(this, "id", "id");
            fields.addField(this, "nameid", "nameid");
            fields.addField(this, "textid", "textid");
            fields.addField(this, "stage", "stage");
            fields.addField(this, "dead_use", "dead_use");
            fields.addField(this, "self_use", "self_use");
            fields.addField(this, "time_limit", "time_limit");
            fields.addField(this, "use_count", "use_count");
            fields.addField(this, "icon", "icon");
            fields.addField(this, "target", "target");
            fields.addField(this, "ui", "ui");
            fields.addField(this, "no_target_ui", "no_target_ui");
        }
    }
}
