/*
 * Shows a countdown in whole seconds until Player.Me.quicklyCDTime and closes itself when the
 * countdown reaches zero.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;

namespace Game.UI
{
    public class QuicklyCdUI : View
    {
        public Text CDTime;
        private int cd_time;
        private float pass_time;
        protected override void CreateImp(object val)
        {
            this.cd_time = Player.Me.quicklyCDTime - TimeMgr.singleton.second;
            this.CDTime.text = this.cd_time.ToString() + "s";
        }
        private void Update()
        {
            // A starting value of zero or less closes the view on its first Update.
            if (this.cd_time  > 0)
            {
                this.pass_time += Time.deltaTime;
                if (this.pass_time >= 1)
                { 
                    // Subtracting 1 keeps the leftover fraction, e.g. 1.03 s becomes 0.03 s, so
                    // the ticks do not drift with frame times.
                    this.pass_time--;
                    this.cd_time--;
                    this.CDTime.text = this.cd_time.ToString() + "s";
                }
            }
            else
            {
                this.Close();
            }
        }
    }
}
