/*
 * A player row with name, group, race and night text ids, three image strings and four skill ids.
 */
namespace Game
{
    public class Player_TableItem : _TableItem
    {
        public int id;
        public int nameid;
        public int group;
        public int race; 
        public int night_txt;
        public string icon;
        public string head;
        public string card;
        public int[] skills = new int[4];

        public 	Player_TableItem()
		{
		}

        public override void CollectFields(FieldPairTable fields)
		{
			fields.addField(this, "id", "id");
			fields.addField(this, "nameid", "nameid");
			fields.addField(this, "group", "group");
			fields.addField(this, "race", "race");
			fields.addField(this, "night_txt", "night_txt");
            fields.addField(this, "icon", "icon");
            fields.addField(this, "head", "head");
            fields.addField(this, "card", "card");
			// skillid1 to skillid4 fill skills[0] to skills[3] in that order, so the array size
			// must stay 4.
			fields.addArrayFileds(this, "skills", new string[]{"skillid1", "skillid2", "skillid3", "skillid4"});
		}
	}
}
