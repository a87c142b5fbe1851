// Stand-in for the Particle Playground asset (namespace ParticlePlayground): one source transform
// of a PlaygroundParticlesC.
using System;
using UnityEngine;

namespace ParticlePlayground
{
    [Serializable]
    public class PlaygroundTransformC
    {
        public Transform transform;
    }
}
