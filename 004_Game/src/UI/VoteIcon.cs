using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class VoteIcon : MonoBehaviour
    {
        public RawImage Icon;
        public Text Pos;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
