/*
 * Plays an intro animation: Play cross-fades to "In", then Update counts down two seconds and
 * cross-fades to "Out".
 */
using UnityEngine;

namespace Game.UI
{
    public class StartVedioUI : View
    {
        public Animator Anim;

        protected override void CreateImp(object val)
        {

        }

        private float time;
        // Update is called once per frame
        void Update()
        {
            // time stays at 0 until Play is called, so the countdown does nothing before that.
            if (time > 0)
            {
                time -= Time.deltaTime;
                if (time <= 0)
                {
                    Anim.CrossFade("Out", 0.1f);
                }
            }
        }

        public void Play()
        {
            Anim.CrossFade("In", 0.1f);
            time = 2;
        }
    }
}
