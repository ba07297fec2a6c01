/*
 * A row of the face filter table: the filter's download id and its price.
 */
namespace Game
{
    public class FaceUConfig : _TableItem
    {
        public int id;
        public string faceu;
        public int price;

        public override void CollectFields(FieldPairTable fields)
        {
            fields.addField(this, "id", "id");
            fields.addField(this, "faceu", "faceu");
            fields.addField(this, "price", "price");
        }
    }
}
