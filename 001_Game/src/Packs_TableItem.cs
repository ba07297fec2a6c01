/*
 * A pack row with an id and six item slots. Slot i binds its props, type and number to the columns
 * props{i+1}, type{i+1} and number{i+1}.
 */
namespace Game
{
	public class Packs_TableItem : _TableItem
	{
		public int id;

		public Item[] items = new Item[6];

		public 	Packs_TableItem()
		{
			// The slots are created here so CollectFields has an object to bind each column to.
			for(int i=0; i<items.Length; ++i)
			{
                items[i] = new Item();
			}
		}

		public override void CollectFields(FieldPairTable fields)
		{
			fields.addField(this, "id", "id");
			for(int i=0; i<items.Length; ++i) 
			{
				fields.addField(items[i], "props", "props" + (i+1).ToString());
				fields.addField(items[i], "type", "type" + (i+1).ToString());
				fields.addField(items[i], "number", "number" + (i+1).ToString());
			}
		}

        public class Item
        {
            public int props;
            public int type;
            public int number;

        }
	}
}
