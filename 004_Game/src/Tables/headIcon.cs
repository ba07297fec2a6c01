/*
 * A row of the head icon table: the built-in picture and its web address.
 */
namespace Game
{
    public class headIcon : _TableItem
    {
        public int id;
        public string path;
        public string url;

        public override void CollectFields(FieldPairTable fields)
        {
            fields.addField(this, "id", "id");
            fields.addField(this, "path", "path");
            fields.addField(this, "url", "url");
        }
    }
}
