using UnityEngine;

public class SimulateParticle : MonoBehaviour
{
    private ParticleSystem[] parts;
    void Start()
    {
        parts = GetComponentsInChildren<ParticleSystem>();
    }

    void Update()
    {
        // Nearly frozen counts too, not only zero.
        if (Time.timeScale <= 0.01f)
        {
            for (int i = 0; i < parts.Length; i++)
            {
                // Real elapsed time; each system in the list is simulated alone, without its
                // children, which the list holds too; false continues playback instead of restarting.
                parts[i].Simulate(Time.unscaledDeltaTime, false, false);
            }
        }
    }
}
