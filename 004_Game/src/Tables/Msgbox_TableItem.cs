/*
 * A row of the message box table: title, text and the texts of the cancel and OK buttons.
 */
namespace Game
{
    public class Msgbox_TableItem : _TableItem
    {
        public int m_id;
        public string m_title;
        public string m_msg;
        public string m_ccstring;
        public string m_okstring;

        public override void CollectFields(FieldPairTable fields)
        {
            fields.addField(this, "m_id", "id");
            fields.addField(this, "m_title", "title");
            fields.addField(this, "m_msg", "msg");
            fields.addField(this, "m_ccstring", "ccstring");
            fields.addField(this, "m_okstring", "okstring");
        }
    }
}
