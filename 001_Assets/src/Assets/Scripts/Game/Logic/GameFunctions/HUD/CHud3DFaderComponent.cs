using UnityEngine;

namespace Game.Hud
{
    /// <summary>Fades a 3D object's material in and out.</summary>
    public class CHud3DFaderComponent : CHudAnimHandler
    {
        [SerializeField]
        private Material m_Material;

        [SerializeField]
        [Range(0f, 1f)]
        private float m_MaxAlpha = 1f;

        /// <summary>Handles the value change by fading the material in/out.</summary>
        /// <param name="_fValue">The new animation value from 0 to 1.</param>
        protected override void OnApplyValue(float _fValue)
        {
            // AnimValue can come from a curve that leaves 0..1, so it is clamped first. Alpha is
            // then scaled: 0.5 with a max of 0.8 gives 0.4.
            float fClamped = Mathf.Clamp(_fValue, 0f, 1f);

            if (m_Material != null)
            {
                Color color = m_Material.color;
                color.a = fClamped * m_MaxAlpha;
                m_Material.color = color;
            }
        }
    }
}
