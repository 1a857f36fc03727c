using UnityEngine;

namespace LantaNor
{
    public class ParticleSelfDestruct : MonoBehaviour
    {
        // Start is called before the first frame update
        void Start()
        {

            ParticleSystem ps = this.gameObject.GetComponent<ParticleSystem>();

            // Destroy the gameObject after Particle lifetime
            if (ps != null)
            {
                // The object lives for one emission cycle plus the start lifetime at t = 1,
                // letting the last particles finish.
                GameObject.Destroy(this.gameObject, ps.main.duration + ps.main.startLifetime.Evaluate(1f));

            }
        }

    }
}
