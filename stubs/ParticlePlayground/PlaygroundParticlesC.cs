// Stand-in for the Particle Playground asset (namespace ParticlePlayground): a particle system
// component that holds what the scripts set (lifetime, particle count, source transforms). Nothing
// is drawn.
using System.Collections.Generic;
using UnityEngine;

namespace ParticlePlayground
{
    public class PlaygroundParticlesC : MonoBehaviour
    {
        public float lifetime;
        public int particleCount;
        public List<PlaygroundTransformC> sourceTransforms = new List<PlaygroundTransformC>();
    }
}
