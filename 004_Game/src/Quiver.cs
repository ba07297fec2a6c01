/*
 * Single damped shake along one direction. The offset is a sine wave at a set frequency whose
 * amplitude starts at the range and shrinks each cycle by the attenuation factor, until elapsed
 * time reaches the end time.
 */
using UnityEngine;

namespace Game
{
    // 抖动的基本类
    public class Quiver
    {
        // 当前时间
        private float m_fCurrentTime;
        // 结束时间
        private float m_fEndTime;

        // 震动方向
        private Vector3 m_vDir;
        // 震动频率
        private float m_fFrequency;
        // 震动范围
        private float m_fRange;
        // 衰减系数
        private float m_fAttenuation;

        /// <summary>
        /// Direction stays zero here, so Calculate gives no offset until SetQuiver sets one.
        /// </summary>
        public Quiver()
        {
            m_fCurrentTime = 0;
            m_fEndTime = 1;
            m_fFrequency = 200;
            m_fRange = 0.1f;
            m_fAttenuation = 1;
        }

        public void SetLiveTime(float fEndTime)
        {
            m_fEndTime = fEndTime;
        }

        public bool IsTimeOver()
        {
            return m_fCurrentTime >= m_fEndTime;
        }

        public void Reset()
        {
            m_fCurrentTime = 0;
        }

        public void SetQuiver(Vector3 vDir, float fFrequency, float fRange, float fAttenuation, float fEndTime)
        {
            m_vDir = vDir;
            m_vDir.Normalize();
            m_fFrequency = fFrequency;
            m_fRange = fRange;
            // Stores the per-cycle decay: fAttenuation 0.1 keeps 0.9 of the amplitude per cycle,
            // and 1 or more clamps to 0.
            m_fAttenuation = Mathf.Max(1 - fAttenuation, 0);
            m_fEndTime = fEndTime;
		}

        public void Update(float random_time)
        {
            if (!IsTimeOver())
            {
				m_fCurrentTime += random_time;
			}
        }

        public Vector3 Calculate()
        {
            float x = m_fCurrentTime;
            // Example: range 0.1, frequency 200, stored decay 0.9 and time 0.05 give 0.1 × 0.9^10
            // ≈ 0.035.
            float force = m_fRange * Mathf.Pow(m_fAttenuation, (m_fCurrentTime) * m_fFrequency);
            float fValue = x * m_fFrequency * Mathf.PI * 2;
            var vShakeOffset = m_vDir * (force * Mathf.Sin(fValue));
            return vShakeOffset;
        }
    };
}
