/*
 * Combines several Quiver shakes into one offset and reports when they have all ended. Each Update
 * advances every live quiver by the same jittered time step, sums their offsets into m_Offset for
 * GetCurOffset, drops quivers whose time is over, and raises the end event once the list empties.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class QuiverManager
    {
        public delegate void OnEndFun();
        event OnEndFun mOnEnd;

        private List<Quiver> m_quiver_list = new List<Quiver>();
        private Vector3 m_Offset;

        public void AddEndEvent(OnEndFun endFun)
        {
            mOnEnd += endFun;
        }
        public void AddQuiver(Quiver quiver)
        {
            m_quiver_list.Add(quiver);
        }

        public void AddQuiver(Vector3 vDir, float fFrequency, float fRange, float fAttenuation, float fEndTime)
        {
            Quiver quiver = new Quiver();
            quiver.SetQuiver(vDir, fFrequency, fRange, fAttenuation, fEndTime);

            m_quiver_list.Add(quiver);
        }

        public Vector3 GetCurOffset()
        {
            return m_Offset;
        }

        public bool HasOffset()
        {
            return m_quiver_list.Count != 0;
        }

        public void Update()
        {
            if (!HasOffset())
            {
                return;
            }
            int total = 20000;
            int random = Random.Range(0, total);
            // random - 10000 lies in -10000..9999, and times 1e-7 that gives about ±0.001 s of
            // jitter; with fixedDeltaTime 0.02 and random 15000 the step is 0.0205.
            float random_time = Time.fixedDeltaTime + (random - total / 2) * 0.001f * 0.0001f;
            m_Offset = new Vector3(0, 0, 0);
            // Walking backwards keeps RemoveAt from skipping an item; a quiver still contributes
            // on the step that crosses its end time and is removed on the next call.
            for (int i = m_quiver_list.Count - 1; i >= 0; i--)
            {
                var quiver = m_quiver_list[i];
                if (quiver.IsTimeOver())
                {
                    m_quiver_list.RemoveAt(i);
                    if (m_quiver_list.Count == 0 && mOnEnd != null)
                    {
                        mOnEnd();
                    }
                    continue;
                }

                quiver.Update(random_time);
                m_Offset +=  quiver.Calculate();
            }
        }
    }
}
