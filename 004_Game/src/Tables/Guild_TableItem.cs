/*
 * A row of the guide table: one card on a guide page; cards of a section share nameid and the
 * first card's name heads the section.
 */
namespace Game
{
    public class Guild_TableItem : _TableItem
    {
        public int id;
        public int page;
        public int nameid;
        public string name;
        public string text1;
        public string text2;
        public string icon;

        public override void CollectFields(FieldPairTable fields)
        {
            fields.addField(this, "id", "id");
            fields.addField(this, "page", "page");
            fields.addField(this, "nameid", "nameid");
            fields.addField(this, "name", "name");
            fields.addField(this, "text1", "text1");
            fields.addField(this, "text2", "text2");
            fields.addField(this, "icon", "icon");
        }
    }
}
