/*
 * A row type for the fight UI settings. It holds a picture path, three button image paths and
 * integer settings for text ids, flags and a sound. CollectFields binds each field to the column
 * of the same name.
 */
namespace Game
{
	public class FightUI_TableItem : _TableItem
	{
		public int id;
		public string pic;
		public int dead_show;
		public int alpha;
		public int icon;
		public int textid;
		public int titleid;
		public int cancel;
		public int choose;
        public int target;
        public int cover;
        public int confirm;
        public int ok_close;
        public int left_text;
        public string left_img;
        public int right_text;
        public string right_img;
        public int middle_text;
        public string middle_img;
        public int soundid;

		public 	FightUI_TableItem(){}

		/// <summary>
		/// Each field is bound to the column with its own name. The image strings are bound after
		/// all the text ids, not in the order the fields are declared.
		/// </summary>
		public override void CollectFields(FieldPairTable fields)
		{
			fields.addField(this, "id", "id");
			fields.addField(this, "pic", "pic");
			fields.addField(this, "dead_show", "dead_show");
			fields.addField(this, "alpha", "alpha");
			fields.addField(this, "icon", "icon");
			fields.addField(this, "textid", "textid");
			fields.addField(this, "titleid", "titleid");
			fields.addField(this, "cancel", "cancel");
			fields.addField(this, "choose", "choose");
            fields.addField(this, "target", "target");
            fields.addField(this, "cover", "cover");
            fields.addField(this, "confirm", "confirm");
            fields.addField(this, "ok_close", "ok_close");
            fields.addField(this, "left_text", "left_text");
            fields.addField(this, "right_text", "right_text");
            fields.addField(this, "middle_text", "middle_text");
            fields.addField(this, "left_img", "left_img");
            fields.addField(this, "right_img", "right_img");
            fields.addField(this, "middle_img", "middle_img");
            fields.addField(this, "soundid", "soundid");
		}
	}
}
