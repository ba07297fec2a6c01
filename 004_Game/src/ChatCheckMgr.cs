/*
 * The filter for chat text: Init fills it from the list of blocked words, one a line.
 */
namespace Game
{
    public class ChatCheckMgr : StringCheckMgr, ISingleton
    {
        static ChatCheckMgr s_singleton;

        public ChatCheckMgr()
        {
            s_singleton = this;
        }

        public static ChatCheckMgr singleton { get { return s_singleton; } }

        public void ClearSingleton()
        {
            s_singleton = null;
        }

        public void Init()
        {
            foreach (string word in (FileSystemImp.singleton.ReadText("Table/zh_ch/chat_filter") ?? string.Empty).Split('\n'))
                addBlackStr(word.Trim());
        }
    }
}
