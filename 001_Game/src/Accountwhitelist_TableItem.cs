/*
 * A row of the account whitelist: one account name.
 */
namespace Game
{
    public class Accountwhitelist_TableItem : _TableItem
    {
        public int id;
        public string account;

        public override void CollectFields(FieldPairTable fields)
        {
            fields.addField(this, "id", "id");
            fields.addField(this, "account", "account");
        }
    }
}
