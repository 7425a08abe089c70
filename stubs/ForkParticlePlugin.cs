// Stand-in for the particle renderer plug-in: it prints that the effect played.
using System;
using UnityEngine;

public class ForkParticlePlugin : MonoBehaviour
{
    public static ForkParticlePlugin Instance { get; private set; }

    void Awake()
    {
        Instance = this;
    }

    public void Test() => Console.WriteLine("particles: pass effect played");
}
