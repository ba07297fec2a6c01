/*
 * A row of the sound table: the clip's resource path and the volume it plays at.
 */
namespace Game.Tables
{
    public class SoundItem : _TableItem
    {
        public int id;
        public string sound;
        public float volume;

        public override void CollectFields(FieldPairTable fields)
        {
            fields.addField(this, "id", "id");
            fields.addField(this, "sound", "sound");
            fields.addField(this, "volume", "volume");
        }
    }
}
