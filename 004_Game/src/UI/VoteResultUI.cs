using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class VoteResultUI : MonoBehaviour
    {
        public ScrollRect scroll_view;
        public Transform content;

        // Use this for initialization
        void Start()
        {
            //强制立即刷新一次布局
            scroll_view.Rebuild(CanvasUpdate.PostLayout);
        }

        // Update is called once per frame
        void Update()
        {

        }

        //关闭
        public void OnClick()
        {
            gameObject.SetActive(false);
        }

        public void ResetPos()
        {
            scroll_view.verticalNormalizedPosition = 1f;
        }

    }

}
