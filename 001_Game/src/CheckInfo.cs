/*
 * Holds the path and table name being checked and offers empty virtual hooks that a subclass
 * overrides to report problems with atlases, sounds, models, textures and effects.
 */
namespace Game
{
    public class CheckInfo
    {
        public string path;
        public string table_name;

        public virtual void CheckAtlas(string _path, string img, string msg)
        {
        }

        public virtual void CheckMp3(string _path, string msg)
        {
        }

        public virtual void CheckModel(string _path, string msg)
        {
        }

        public virtual void CheckTexture(string _path, string msg)
        {
        }

        public virtual void CheckEffect(string _path, int id, string msg)
        {
        }
    }
}
