/*
 * Plays sound mSoundID through AudioManager when the event chosen in mEventType happens: the
 * object starting, each time it is enabled, or a click on a Button on the same GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class UIAudio : MonoBehaviour
    {
        enum eEventType
        {
            /// <summary> 开始即播放 </summary>
            OnStart = 0,
            /// <summary> 按钮单击播放 </summary>
            OnClick = 1, 
            /// <summary> 显示播放 </summary>
            OnEnable = 2, 
        }

        Button btn;
        [SerializeField]
        private eEventType mEventType = eEventType.OnClick;
        [SerializeField]
        private int mSoundID = -1;

        public int SoundID
        {
            get { return mSoundID; }
            set { mSoundID = value; }
        }

        void Awake()
        {
            // The Button is looked up once, in Awake, so without a Button on the object the
            // OnClick mode never plays.
            btn = GetComponent<Button>();
            if (btn != null)
            {
                btn.onClick.AddListener(OnClick);
            }
        }

        void Start()
        {
            // OnEnable runs before Start on first activation, so both events fire once at
            // creation, but only the one matching mEventType plays.
            this.OnEvent(eEventType.OnStart);
        }

        void OnEnable()
        {
            this.OnEvent(eEventType.OnEnable);
        }

        void Update()
        {
        }

        void OnClick()
        {
            this.OnEvent(eEventType.OnClick);
        }

        void OnEvent(eEventType _type)
        {
            // Nothing plays while GameMain.singleton is null.
            if (_type == mEventType && GameMain.singleton != null)
            {
                AudioManager.singleton.PlayAudio(mSoundID);
            }
        }
    }
}
