/*
 * The filter for player names: Init fills it from the list of blocked words, one a line.
 */
namespace Game
{
    public class NameCheckMgr : StringCheckMgr, ISingleton
    {
        static NameCheckMgr s_singleton;

        public NameCheckMgr()
        {
            s_singleton = this;
        }

        public static NameCheckMgr singleton { get { return s_singleton; } }

        public void ClearSingleton()
        {
            s_singleton = null;
        }

        public void Init()
        {
            foreach (string word in (FileSystemImp.singleton.ReadText("Table/zh_ch/name_filter") ?? string.Empty).Split('\n'))
                addBlackStr(word.Trim());
        }
    }
}
