using UnityEngine;

/// <summary>
/// Plays the particle systems of a spawned effect and destroys the effect once all of them have stopped.
/// </summary>
public class destroyParticle : MonoBehaviour
{
    private ParticleSystem[] m_systems;

    public void PPlay()
    {
        m_systems = GetComponentsInChildren<ParticleSystem>();
        foreach (ParticleSystem ps in m_systems)
        {
            ps.Play(false);
        }
    }

    private void Update()
    {
        if (m_systems == null)
        {
            return;
        }
        foreach (ParticleSystem ps in m_systems)
        {
            if (ps != null && ps.isPlaying)
            {
                return;
            }
        }
        Destroy(gameObject);
    }
}
