/*
 * Holds a static Instance, a canvas, a door particle prefab and a particle system field, and
 * declares no behaviour of its own.
 */
using UnityEngine;

public class CanvasDoorsToGame : MonoBehaviour {
    
    public static CanvasDoorsToGame Instance { get; private set; }
    
    [SerializeField] private Canvas canvas;

    [SerializeField] private GameObject prefabDoorsToGameParticles;

    private ParticleSystem _particles;


}
