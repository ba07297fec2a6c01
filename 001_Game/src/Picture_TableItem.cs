/*
 * Defines a picture row that names an atlas set and an image. During Check, the table passes each
 * row to info.CheckAtlas.
 */
using System.Collections.Generic;

namespace Game
{
	public class Picture_TableItem : _TableItem
	{
		public int m_id;
		public string m_set;
		public string m_img;

		public 	Picture_TableItem(){}

		public override void CollectFields(FieldPairTable fields)
		{
			fields.addField(this, "m_id", "id");
			fields.addField(this, "m_set", "set");
			fields.addField(this, "m_img", "img");
		}
	}

    public class Picture_Table : _Table<Picture_TableItem>
    {
        public Picture_Table()
            : base(new Dictionary<int, Picture_TableItem>())
        {

        }

        public override void Check(CheckInfo info)
        {
            base.Check(info);
            foreach (var a in this.getEnumerator())
            {
                // The label names both the atlas and the sprite, so any message CheckAtlas reports
                // points to the row that caused it.
                info.CheckAtlas(a.m_set, a.m_img, "Atlas:["+a.m_set+"]Sprite:["+a.m_img+"]");
            }
        }
    }
}
